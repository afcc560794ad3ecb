/*
 * Declares a contract of two parameterless calls, Init and Uninit, for implementers.
 */
using UnityEngine;

public interface IManager
{
	void Init ();
	void Uninit ();
}
