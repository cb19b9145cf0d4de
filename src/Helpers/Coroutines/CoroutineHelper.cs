using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Helpers.Coroutines
{
	/// <summary>
	/// Runs routines on a runner of its own, so code that is not a MonoBehaviour can start them.
	/// </summary>
	public static class CoroutineHelper
	{
		private static Runner _runner;

		public static WaitForRentetorCoroutine StartCoroutine(IEnumerator routine)
		{
			if (_runner.IsNull()) _runner = new GameObject(nameof(CoroutineHelper)).AddComponent<Runner>();
			var wait = new WaitForRentetorCoroutine();
			_runner.StartCoroutine(Run(routine, wait));
			return wait;
		}

		/// <summary>
		/// Starts the routine and adds its wait to the list.
		/// </summary>
		public static void StartAndAddRoutine(this IEnumerator routine, List<WaitForRentetorCoroutine> routines)
		{
			routines.Add(StartCoroutine(routine));
		}

		/// <summary>
		/// Yielded, waits until every routine of the list has ended.
		/// </summary>
		public static IEnumerator WaitForRoutines(this List<WaitForRentetorCoroutine> routines)
		{
			foreach (var routine in routines) yield return routine;
		}

		private static IEnumerator Run(IEnumerator routine, WaitForRentetorCoroutine wait)
		{
			yield return routine;
			wait.IsDone = true;
		}

		private class Runner : MonoBehaviour {}
	}

	/// <summary>
	/// Yielded, waits until the routine it was made for has ended.
	/// </summary>
	public class WaitForRentetorCoroutine : IEnumerator
	{
		public bool IsDone { get; internal set; }

		object IEnumerator.Current => null;

		bool IEnumerator.MoveNext() => !IsDone;

		void IEnumerator.Reset() {}
	}
}
