/*
 * Stores values under string keys in a compressed prefix tree where each node holds a key
 * fragment, and a key is the concatenation of fragments from the root down. The root has an empty
 * fragment, and no two children of a node start with the same character, so a lookup follows at
 * most one child per level. Insert splits nodes when keys diverge mid-fragment; delete unmarks or
 * removes a node and merges a leftover single child into its parent. Find, contains and delete
 * share one walk that hands the node matching the whole key to a Visitor, whose result the caller
 * reads back.
 */
using System;
using System.Collections.Generic;

public class RadixTree<T> {
	public class RadixTreeNode<TT> {
		private string key;

		private List<RadixTreeNode<TT>> childern;

		/// <summary>
		/// Marks a node that holds a stored value; nodes created by a split only to branch have
		/// this false.
		/// </summary>
		private bool real;

		private TT value;

		public RadixTreeNode() {
			key = string.Empty;
			childern = new List<RadixTreeNode<TT>>();
			real = false;
		}

		public TT getValue() {
			return value;
		}

		public void setValue(TT data) {
			value = data;
		}

		public string getKey() {
			return key;
		}

		public void setKey(string value) {
			key = value;
		}

		public bool isReal() {
			return real;
		}

		public void setReal(bool datanode) {
			real = datanode;
		}

		public List<RadixTreeNode<TT>> getChildern() {
			return childern;
		}

		public void setChildern(List<RadixTreeNode<TT>> childern) {
			this.childern = childern;
		}

		/// <summary>
		/// Length of the common prefix of the argument and this node's fragment, for example 2 for
		/// "team" against "test".
		/// </summary>
		public int getNumberOfMatchingCharacters(string key) {
			int i;
			for (i = 0; i < key.Length && i < getKey().Length; i++) {
				if (key[i] != getKey()[i]) {
					break;
				}
			}
			return i;
		}

		public string tostring() {
			return key;
		}
	}
	protected RadixTreeNode<T> root;
	protected long size;

	/// <summary>
	/// Receives the node whose path spells the searched key exactly, with its parent, and leaves
	/// any outcome in result for the caller.
	/// </summary>
	public class Visitor {
		public object result;

		public Visitor() {
		}

		public virtual void visit(string key, RadixTreeNode<T> parent, RadixTreeNode<T> node) {
		}

		public object getResult() {
			return result;
		}
	}
	private class findVisitor : Visitor {
		public findVisitor() {
		}

		/// <summary>
		/// A node that matches the path but stores no value leaves result null, which find turns
		/// into default(T).
		/// </summary>
		public override void visit(string key, RadixTreeNode<T> parent, RadixTreeNode<T> node) {
			if (node.isReal()) {
				result = node.getValue();
			}
		}
	}
	private class deleteVisitor : Visitor {
		public deleteVisitor() {
			result = false;
		}

		/// <summary>
		/// Result is true only if the matched node stores a value, and delete uses it to decide
		/// whether size shrinks.
		/// </summary>
		public override void visit(string key, RadixTreeNode<T> parent, RadixTreeNode<T> node) {
			result = node.isReal();
			if ((bool)result) {
				// A leaf is removed from its parent by fragment; if that leaves the parent
				// non-root, valueless and with one child, the two fuse, e.g. "te" with only "st"
				// left becomes "test".
				if (node.getChildern().Count == 0) {
					using (List<RadixTreeNode<T>>.Enumerator enumerator = parent.getChildern().GetEnumerator()) {
						while (enumerator.MoveNext()) {
							if (enumerator.Current.getKey().Equals(node.getKey())) {
								parent.getChildern().Remove(enumerator.Current);
								break;
							}
						}
					}
					if (parent.getChildern().Count == 1 && !parent.isReal() && parent.getKey() != string.Empty) {
						mergeNodes(parent, parent.getChildern()[0]);
					}
				}
				else if (node.getChildern().Count == 1) {
					// The node takes over its only child's fragment, value and children, dropping
					// the deleted value while keeping the tree compressed.
					mergeNodes(node, node.getChildern()[0]);
				}
				else {
					// With two or more children the node must stay as a branch point, so only its
					// value flag is cleared.
					node.setReal(false);
				}
			}
		}

		private void mergeNodes(RadixTreeNode<T> parent, RadixTreeNode<T> child) {
			parent.setKey(parent.getKey() + child.getKey());
			parent.setReal(child.isReal());
			parent.setValue(child.getValue());
			parent.setChildern(child.getChildern());
		}
	}
	private class containsVisitor : Visitor {
		public containsVisitor() {
			result = false;
		}

		public override void visit(string key, RadixTreeNode<T> parent, RadixTreeNode<T> node) {
			result = node.isReal();
		}
	}
	public RadixTree() {
		root = new RadixTreeNode<T>();
		root.setKey(string.Empty);
		size = 0L;
	}

	public void visit(string key, Visitor visitor) {
		if (root != null) {
			visit(key, null, root, visitor);
		}
	}

	/// <summary>
	/// Reaches the visitor only when the remaining prefix and the node's fragment match in full; a
	/// partial match or no child with the right first character ends the walk silently.
	/// </summary>
	private void visit(string prefix, RadixTreeNode<T> parent, RadixTreeNode<T> node, Visitor visitor) {
		int numberOfMatchingCharacters = node.getNumberOfMatchingCharacters(prefix);
		if (numberOfMatchingCharacters == prefix.Length && numberOfMatchingCharacters == node.getKey().Length) {
			visitor.visit(prefix, parent, node);
			return;
		}
		// The root, or a node whose whole fragment was consumed with key left over, hands the
		// unmatched rest to the child whose fragment starts with the same character.
		if (node.getKey() == string.Empty || (numberOfMatchingCharacters < prefix.Length && numberOfMatchingCharacters >= node.getKey().Length)) {
			string text = prefix.Substring(numberOfMatchingCharacters);
			using (List<RadixTreeNode<T>>.Enumerator enumerator = node.getChildern().GetEnumerator()) {
				while (enumerator.MoveNext()) {
					if (enumerator.Current.getKey()[0] == text[0]) {
						visit(text, node, enumerator.Current, visitor);
						break;
					}
				}
			}
		}
	}

	public T find(string key) {
		findVisitor findVisitor = new findVisitor();
		visit(key, findVisitor);
		object result = findVisitor.getResult();
		return result == null ? default(T) : (T)result;
	}

	public bool delete(string key) {
		deleteVisitor deleteVisitor = new deleteVisitor();
		visit(key, deleteVisitor);
		if ((bool)deleteVisitor.getResult()) {
			size--;
		}
		return (bool)deleteVisitor.getResult();
	}

	/// <summary>
	/// Any exception from the recursive insert, including the explicit one for an existing stored
	/// key, is rethrown naming the key, and size grows only on success.
	/// </summary>
	public void insert(string key, T value) {
		try {
			insert(key, root, value);
		}
		catch (Exception) {
			throw new Exception("Duplicate key: '" + key + "'");
		}
		size++;
	}

	private void insert(string key, RadixTreeNode<T> node, T value) {
		int numberOfMatchingCharacters = node.getNumberOfMatchingCharacters(key);
		// Descends to the child sharing the first remaining character, or adds the rest as a new
		// leaf if no child does.
		if (node.getKey() == string.Empty || numberOfMatchingCharacters == 0 || (numberOfMatchingCharacters < key.Length && numberOfMatchingCharacters >= node.getKey().Length)) {
			bool flag = false;
			string text = key.Substring(numberOfMatchingCharacters);
			using (List<RadixTreeNode<T>>.Enumerator enumerator = node.getChildern().GetEnumerator()) {
				while (enumerator.MoveNext()) {
					if (enumerator.Current.getKey()[0] == text[0]) {
						flag = true;
						insert(text, enumerator.Current, value);
						break;
					}
				}
			}
			if (!flag) {
				RadixTreeNode<T> radixTreeNode = new RadixTreeNode<T>();
				radixTreeNode.setKey(text);
				radixTreeNode.setReal(true);
				radixTreeNode.setValue(value);
				node.getChildern().Add(radixTreeNode);
			}
			return;
		}
		// The path already exists: a valueless branch node becomes the value's home, and a valued
		// one is a duplicate.
		if (numberOfMatchingCharacters == key.Length && numberOfMatchingCharacters == node.getKey().Length) {
			if (node.isReal()) {
				throw new Exception("Duplicate key");
			}
			node.setReal(true);
			node.setValue(value);
			return;
		}
		// Splits a node at the divergence, e.g. inserting "team" into "test": the node becomes
		// valueless "te" with children "st" (old value and children) and "am"; inserting "te"
		// instead gives the value to "te".
		if (numberOfMatchingCharacters > 0 && numberOfMatchingCharacters < node.getKey().Length) {
			RadixTreeNode<T> radixTreeNode2 = new RadixTreeNode<T>();
			radixTreeNode2.setKey(node.getKey().Substring(numberOfMatchingCharacters));
			radixTreeNode2.setReal(node.isReal());
			radixTreeNode2.setValue(node.getValue());
			radixTreeNode2.setChildern(node.getChildern());
			node.setKey(key.Substring(0, numberOfMatchingCharacters));
			node.setReal(false);
			node.setChildern(new List<RadixTreeNode<T>>());
			node.getChildern().Add(radixTreeNode2);
			if (numberOfMatchingCharacters < key.Length) {
				RadixTreeNode<T> radixTreeNode3 = new RadixTreeNode<T>();
				radixTreeNode3.setKey(key.Substring(numberOfMatchingCharacters));
				radixTreeNode3.setReal(true);
				radixTreeNode3.setValue(value);
				node.getChildern().Add(radixTreeNode3);
			}
			else {
				node.setValue(value);
				node.setReal(true);
			}
			return;
		}
		RadixTreeNode<T> radixTreeNode4 = new RadixTreeNode<T>();
		radixTreeNode4.setKey(node.getKey().Substring(numberOfMatchingCharacters));
		radixTreeNode4.setChildern(node.getChildern());
		radixTreeNode4.setReal(node.isReal());
		radixTreeNode4.setValue(node.getValue());
		node.setKey(key);
		node.setReal(true);
		node.setValue(value);
		node.getChildern().Add(radixTreeNode4);
	}

	/// <summary>
	/// Returns the value at the node where the prefix ends, if any, then values below it;
	/// recordLimit of zero or less means no limit.
	/// </summary>
	public List<T> searchPrefix(string key, int recordLimit) {
		List<T> list = new List<T>();
		RadixTreeNode<T> radixTreeNode = searchPefix(key, root);
		if (radixTreeNode != null) {
			if (radixTreeNode.isReal()) {
				list.Add(radixTreeNode.getValue());
			}
			getNodes(radixTreeNode, list, recordLimit);
		}
		return list;
	}

	/// <summary>
	/// Collects values breadth first, level by level in child-list order rather than
	/// alphabetically, and stops as soon as the list reaches the limit.
	/// </summary>
	private void getNodes(RadixTreeNode<T> parent, List<T> keys, int limit) {
		Queue<RadixTreeNode<T>> queue = new Queue<RadixTreeNode<T>>();
		foreach (RadixTreeNode<T> item in parent.getChildern()) {
			queue.Enqueue(item);
		}
		while (queue.Count != 0 && (limit <= 0 || keys.Count < limit)) {
			RadixTreeNode<T> radixTreeNode = queue.Dequeue();
			if (radixTreeNode.isReal()) {
				keys.Add(radixTreeNode.getValue());
			}
			if (keys.Count == limit) {
				break;
			}
			foreach (RadixTreeNode<T> item2 in radixTreeNode.getChildern()) {
				queue.Enqueue(item2);
			}
		}
	}

	private RadixTreeNode<T> searchPefix(string key, RadixTreeNode<T> node) {
		RadixTreeNode<T> result = null;
		int numberOfMatchingCharacters = node.getNumberOfMatchingCharacters(key);
		// The prefix may end inside this node's fragment, e.g. "s" against "st", so that node
		// roots every matching key.
		if (numberOfMatchingCharacters == key.Length && numberOfMatchingCharacters <= node.getKey().Length) {
			result = node;
		}
		else if (node.getKey() == string.Empty || (numberOfMatchingCharacters < key.Length && numberOfMatchingCharacters >= node.getKey().Length)) {
			string text = key.Substring(numberOfMatchingCharacters);
			using (List<RadixTreeNode<T>>.Enumerator enumerator = node.getChildern().GetEnumerator()) {
				while (enumerator.MoveNext()) {
					if (enumerator.Current.getKey()[0] == text[0]) {
						result = searchPefix(text, enumerator.Current);
						break;
					}
				}
			}
		}
		return result;
	}

	public bool contains(string key) {
		containsVisitor containsVisitor = new containsVisitor();
		visit(key, containsVisitor);
		return (bool)containsVisitor.getResult();
	}

	public long getSize() {
		return size;
	}

	public string complete(string prefix) {
		return complete(prefix, root, string.Empty);
	}

	/// <summary>
	/// Extends the prefix only to the end of the node where it runs out, e.g. with "te" branching
	/// to "st" and "am", "tes" gives "test" but "t" gives "te"; no match returns an empty string.
	/// </summary>
	private string complete(string key, RadixTreeNode<T> node, string base_str) {
		int i = 0;
		int length = key.Length;
		int length2 = node.getKey().Length;
		for (; i < length && i < length2; i++) {
			if (key[i] != node.getKey()[i]) {
				break;
			}
		}
		if (i == length && i <= length2) {
			return base_str + node.getKey();
		}
		if (length2 == 0 || (i < length && i >= length2)) {
			string text = key.Substring(0, i);
			string text2 = key.Substring(i);
			foreach (RadixTreeNode<T> item in node.getChildern()) {
				if (item.getKey()[0] == text2[0]) {
					return complete(text2, item, base_str + text);
				}
			}
		}
		return string.Empty;
	}
}
