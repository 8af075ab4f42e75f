using System;
using System.IO;
using UnityEngine;

/// <summary>
/// One scene built by the example's own scene code from its shipped data, driven by the example's
/// commands; what the host and the scripts print is kept in Output.
/// </summary>
sealed class Session
{
	public readonly Host Host;
	public readonly StringWriter Output = new StringWriter();

	public Session(string scene, params string[] lines)
	{
		Console.SetOut(Output);
		Host = new Host(scene, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, scene + ".json")), Output);
		Run(lines);
	}

	public Session Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.Execute(line);
		}
		return this;
	}

	public GameObject this[string name] { get { return Host.Find(name); } }

	public T Get<T>(string name) { return Host.Find(name).GetComponent<T>(); }

	public RectTransform Rect(string name) { return (RectTransform)Host.Find(name).transform; }

	public string Text(string name) { return Get<UnityEngine.UI.Text>(name).text; }
}
