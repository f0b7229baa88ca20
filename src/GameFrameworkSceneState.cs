using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// One state of the GameApplication's state machine, shown in the scene m_SceneName.
    /// </summary>
    public abstract class SceneState
    {
        public string name { get; private set; }
        public string m_SceneName { get; private set; }
        protected GameApplication gameApplication { get; private set; }

        public SceneState(string name, string sceneName, GameApplication gameApplication)
        {
            this.name = name;
            m_SceneName = sceneName;
            this.gameApplication = gameApplication;
        }

        public virtual void begin() { }
        public virtual void update() { }
        public virtual void end() { }
        public virtual void suspend() { }
        public virtual void resume() { }
        public virtual void onGUI() { }

        /// <summary>
        /// The music clips this state needs, or null.
        /// </summary>
        protected abstract List<string> getRequireMusics();
    }
}
