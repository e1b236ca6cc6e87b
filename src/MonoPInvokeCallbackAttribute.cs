/*
 * Marks methods as callbacks from native code, taking a type argument.
 */
using System;

public class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(System.Type t)
	{
	}
}
