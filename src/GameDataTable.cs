using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// A data table read from tab-separated text: the first line names the fields, each next line is one
/// row. Columns that name no field of the row type are skipped.
/// </summary>
public abstract class GameDataTable
{
	public abstract void Load(string text);
}

public class GameDataTable<T> : GameDataTable where T : S_TmpBase, new()
{
	private Dictionary<int, T> m_Data = new Dictionary<int, T>();
	private List<T> m_Order = new List<T>();
	private int m_OrderIndex;

	public override void Load(string text)
	{
		m_Data.Clear();
		m_Order.Clear();
		m_OrderIndex = 0;
		string[] lines = text.Replace("\r", string.Empty).Split('\n');
		FieldInfo[] fields = Array.ConvertAll(lines[0].Split('\t'), name => typeof(T).GetField(name.Trim()));
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
			{
				continue;
			}
			string[] values = lines[i].Split('\t');
			T row = new T();
			for (int c = 0; c < fields.Length && c < values.Length; c++)
			{
				if (fields[c] != null)
				{
					fields[c].SetValue(row, ToValue(fields[c].FieldType, values[c]));
				}
			}
			// A repeated GUID keeps the first row.
			if (!m_Data.ContainsKey(row.GUID))
			{
				m_Data.Add(row.GUID, row);
				m_Order.Add(row);
			}
		}
	}

	private static object ToValue(Type type, string value)
	{
		if (type.IsEnum)
		{
			return Enum.Parse(type, value);
		}
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Null when the table has no row with that GUID.
	/// </summary>
	public T GetData(int guid)
	{
		T row;
		return m_Data.TryGetValue(guid, out row) ? row : null;
	}

	public int GetDataSize()
	{
		return m_Order.Count;
	}

	public void ResetByOrder()
	{
		m_OrderIndex = 0;
	}

	/// <summary>
	/// The next row in file order after ResetByOrder; null past the last row.
	/// </summary>
	public T GetDataByOrder()
	{
		return m_OrderIndex < m_Order.Count ? m_Order[m_OrderIndex++] : null;
	}
}
