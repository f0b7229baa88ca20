using System;

/// <summary>
/// A group of server-packet handlers: each subclass registers its listeners with the application
/// when it is made.
/// </summary>
public abstract class BaseHandler
{
	private readonly GameFramework.NetGameApplication m_GameApplication;

	public BaseHandler( GameFramework.NetGameApplication gameApplication )
	{
		m_GameApplication = gameApplication;
		initServerHandler();
	}

	protected abstract void initServerHandler();

	protected void registerServerListener( PacketID id, Type type, Action<object> listener )
	{
		m_GameApplication.RegisterServerListener(id, type, listener);
	}
}
