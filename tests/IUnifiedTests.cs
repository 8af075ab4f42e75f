/*
 * Checks IUnifiedContainers, which reads a live list of containers from a delegate and presents it
 * as a list of interfaces, and it also checks the container list helpers.
 */
using System.Collections.Generic;
using Assets.IUnified;
using UnityEngine;
using Xunit;

public class IUnifiedTests
{
	public interface IShape { }

	class Square : IShape { }

	class ShapeBehaviour : MonoBehaviour, IShape { }

	[System.Serializable]
	class ShapeContainer : IUnifiedContainer<IShape> { }

	[Fact]
	public void ContainersAreViewedAsAListOfInterfaces()
	{
		List<ShapeContainer> backing = new List<ShapeContainer>();
		IUnifiedContainers<ShapeContainer, IShape> shapes = new IUnifiedContainers<ShapeContainer, IShape>(() => backing);
		IShape square = new Square();
		IShape other = new Square();
		ShapeBehaviour component = new GameObject("Shape").AddComponent<ShapeBehaviour>();

		shapes.Add(square);
		shapes.Insert(0, component);
		// This null lands at index 2, ahead of the null container appended directly to the backing
		// list, so IndexOf(null) returns 2 and Count sees all four.
		shapes.Add(null);
		backing.Add(null);

		Assert.Equal(4, shapes.Count);
		Assert.Same(component, shapes[0]);
		// The component is held in the container's Object field. The plain Square instance is not
		// held there, yet shapes[1] still returns it.
		Assert.Same(component, backing[0].Object);
		Assert.Same(square, shapes[1]);
		Assert.Null(backing[1].Object);
		Assert.Null(shapes[3]);
		Assert.True(shapes.Contains(square));
		Assert.False(shapes.Contains(other));
		Assert.Equal(2, shapes.IndexOf(null));

		Assert.False(shapes.Remove(other));
		Assert.True(shapes.Remove(square));
		Assert.Equal(new IShape[] { component, null, null }, new List<IShape>(shapes));

		List<ShapeContainer> containers = new[] { square, other }.ToContainerList<ShapeContainer, IShape>();
		Assert.Same(other, containers[1].Result);
		// A null sequence converts to null, not to an empty list.
		Assert.Null(((IEnumerable<IShape>)null).ToContainerList<ShapeContainer, IShape>());
		Assert.Equal(1, containers.FirstIndexWhere(c => c.Result == other));
		Assert.Equal(-1, containers.FirstIndexWhere(c => c.Result == null));
	}
}
