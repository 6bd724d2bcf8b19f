namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;

/// <summary>
/// Provides methods for searching trees of nodes.
/// </summary>
internal static class TreeSearch {

	/// <summary>
	/// Internal method that can recursively search.
	/// </summary>
	/// <param name="results">The <see cref="ICollection{T}"/> to add search results to.</param>
	/// <param name="condition">A <see cref="Predicate{T}"/> condition to match.</param>
	/// <param name="depth">The current depth.</param>
	/// <param name="parentNode">The parent node.</param>
	private static void FindMatches<T>(
		List<NodeMatch<T>> results,
		Predicate<T> condition,
		int depth,
		ITreeNode parentNode
	) where T : class, ITreeNode {
		// This is checked on every recursive call, not only at the entry points.
		if (results is null)
			throw new ArgumentNullException(nameof(results));

		// A null node adds nothing and does not throw.
		if (parentNode is not null) {
			foreach (ITreeNode childNode in parentNode.ChildNodes) {
				// A match is added before its subtree is searched, so results come in depth-first
				// pre-order. Non-matching nodes are still descended into.
				if (childNode is T node) {
					if (condition is null || condition(node))
						results.Add(new(depth, parentNode, node));
				}
				// Children are one level deeper than their parent. Direct children of a root are
				// depth 1.
				FindMatches<T>(results, condition, depth + 1, childNode);
			}

			// When T can be a DockingWindowLayout, the whole list is re-sorted newest CreatedAt
			// first after each node's children. Pairs that are not both layouts compare equal, and
			// List.Sort is not stable.
			if (results.Count > 1 && typeof(DockingWindowLayout).IsAssignableFrom(typeof(T)))
				results.Sort((x, y) => (x.GetNode() is DockingWindowLayout xLayout && y.GetNode() is DockingWindowLayout yLayout) ? yLayout.CreatedAt.CompareTo(xLayout.CreatedAt) : 0);
		}
	}

	/// <summary>
	/// Internal method to find a visible dock guide target at a point.
	/// </summary>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="point">The <see cref="Point"/> at which to search.</param>
	/// <param name="containerNode">The container, if any, to search through.</param>
	/// <returns>The dock guide target at the point, if any.</returns>
	private static IDockGuideTarget FindVisibleNodeFromPoint(DockHost dockHost, Point point, IDockedContainer containerNode) {
		// A child that is not an IDockedContainer arrives as null and ends that branch.
		if (containerNode is not null) {

			// Check if over this node
			if (containerNode is IDockGuideTarget dockGuideTarget && dockGuideTarget.HasDockGuides) {
				if (containerNode is Avalonia.Controls.Control containerNodeControl) {
					// A hidden or detached target stops the search here, and its children are not
					// checked.
					if (containerNodeControl.IsVisible && containerNodeControl.GetVisualParent() is not null) {
						// The point is moved into the control's local space. Without a transform
						// it falls back to (0,0).
						var point2 = dockHost.TransformToVisual(containerNodeControl)?.Transform(point) ?? default;
						// Bounds are local, so the origin is 0,0 rather than the control's
						// position.
						var bounds = new Rect(0, 0, containerNodeControl.Bounds.Width, containerNodeControl.Bounds.Height);
						if (bounds.Contains(point2))
							return dockGuideTarget;
					}
					else
						return null;
				}
			}

			// A container with guides that contains the point wins over its children. Among
			// children, the first hit is returned.
			foreach (ITreeNode childNode in containerNode.ChildNodes) {
				var result = FindVisibleNodeFromPoint(dockHost, point, childNode as IDockedContainer);
				if (result is not null)
					return result;
			}
		}

		return null;
	}

	/// <summary>
	/// Attempts to recursively search a tree to return all matching nodes.
	/// </summary>
	/// <typeparam name="T">A type of node to find.</typeparam>
	/// <param name="rootNode">The node to start finding.</param>
	/// <param name="condition">A <see cref="Predicate{T}"/> condition to match.</param>
	/// <returns>A list of search results.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="rootNode"/> is <see langword="null"/>.</exception>
	public static IList<NodeMatch<T>> FindDescendants<T>(
		ITreeNode rootNode,
		Predicate<T> condition = null
	) where T : class, ITreeNode {
		if (rootNode is null)
			throw new ArgumentNullException(nameof(rootNode));

		var results = new List<NodeMatch<T>>();
		// The root itself is never tested, only its descendants.
		FindMatches<T>(results, condition, 1, rootNode);
		return results;
	}

	/// <summary>
	/// Attempts to recursively search a tree to return all matching nodes.
	/// </summary>
	/// <typeparam name="T">A type of node to find.</typeparam>
	/// <param name="rootNodes">The nodes to start finding.</param>
	/// <param name="condition">A <see cref="Predicate{T}"/> condition to match.</param>
	/// <returns>A list of search results.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="rootNodes"/> is <see langword="null"/>.</exception>
	public static IList<NodeMatch<T>> FindDescendantsInNodes<T>(
		IEnumerable<ITreeNode> rootNodes,
		Predicate<T> condition = null
	) where T : class, ITreeNode {
		if (rootNodes is null)
			throw new ArgumentNullException(nameof(rootNodes));

		var results = new List<NodeMatch<T>>();
		// Each root starts at depth 1, and results are appended in root order.
		foreach (ITreeNode rootNode in rootNodes)
			FindMatches<T>(results, condition, 1, rootNode);
		return results;
	}

	/// <summary>
	/// Performs a hit test on the specified <see cref="DockHost"/> and returns the visible dock guide target.
	/// </summary>
	/// <param name="dockHost">The <see cref="DockHost"/> to perform the hit test on.</param>
	/// <param name="point">The <see cref="Point"/> to perform the hit test at.</param>
	/// <returns>The visible dock guide target at the specified point.</returns>
	public static IDockGuideTarget HitTestDockGuides(DockHost dockHost, Point point)
		=> FindVisibleNodeFromPoint(dockHost, point, dockHost.Child as IDockedContainer);
}

/// <summary>
/// Both parentNode and node must be non-null, or construction throws.
/// </summary>
internal class NodeMatch<T>(int depth, ITreeNode parentNode, T node) where T : class, ITreeNode {
	private readonly int _depth = depth;
	private readonly ITreeNode _parentNode = parentNode ?? throw new ArgumentNullException(nameof(parentNode));
	private readonly T _node = node ?? throw new ArgumentNullException(nameof(node));

	public T GetNode() {
		return this._node;
	}

	public ITreeNode GetParentNode() {
		return this._parentNode;
	}
}
