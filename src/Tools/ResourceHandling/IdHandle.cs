using System;
using UnityEngine;

namespace Rentetor.Tools.ResourceHandling
{
	/// <summary>
	/// Names a resource by id; two handles of the same type are equal when their ids are.
	/// </summary>
	[Serializable]
	public abstract class IdHandle
	{
		[SerializeField] private string _id;

		public string Id => _id;

		public bool IsValid => !string.IsNullOrEmpty(_id);

		public void SetId(string id) => _id = id;

		public override bool Equals(object obj) => obj is IdHandle other && other.GetType() == GetType() && other._id == _id;

		public override int GetHashCode() => _id?.GetHashCode() ?? 0;
	}
}
