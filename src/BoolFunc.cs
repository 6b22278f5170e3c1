using System;
using System.Linq;

/// <summary>
/// 如果要对这些方法进行扩展,需要重写这些方法才能成功
/// 用c#封装函数可以减少消耗(但是只限于方法不需要任何外部变量的情况).
/// </summary>
public class BoolFunc
{
	#region TRUE
	/// <summary>
	/// 这个函数返回固定的ture.
	/// </summary>
	/// <returns><c>true</c>, if we don't need args, <c>false</c> otherwise.</returns>
	public static bool True() { return true; }
	/// <summary>
	/// 对多个作为参数的 bool 方法进行连锁调用，如果一次返回 false 则停止调用并返回 false.
	/// </summary>
	/// <returns>Ture, if all func's result is true.</returns>
	/// <param name="funcs">Funcs.</param>
	public static bool True(params Func<bool>[] funcs) { return !funcs.Any(f => !f()); }
	/// <summary>
	/// Binds the parameterless overload, not the params one.
	/// </summary>
	public static Func<bool> TRUE = True;
	#endregion
	#region FALSE
	public static bool False() { return false; }
	public static Func<bool> FALSE = False;
	#endregion
	#region All
	/// <summary>
	/// Empty funcs gives true.
	/// </summary>
	public static Func<bool> All(params Func<bool>[] funcs) { return All(true, funcs); }
	/// <summary>
	/// Evaluates lazily on each call and stops at the first func not equal to value.
	/// </summary>
	public static Func<bool> All(bool value, params Func<bool>[] funcs) { return () => !funcs.Any(f => f() != value); }
	#endregion
	#region Any
	/// <summary>
	/// Empty funcs gives false.
	/// </summary>
	public static Func<bool> Any(params Func<bool>[] funcs) { return Any(true, funcs); }
	/// <summary>
	/// True as soon as one func returns value; later funcs are not called.
	/// </summary>
	public static Func<bool> Any(bool value, params Func<bool>[] funcs) { return () => funcs.Any(f => f() == value); }
	#endregion
	#region Not
	/// <summary>
	/// Inverts func's result on each call.
	/// </summary>
	public static Func<bool> Not(Func<bool> func) { return () => !func(); }
	/// <summary>
	/// True only if func and every one of funcs return false; evaluation stops at the first true.
	/// </summary>
	public static Func<bool> Not(Func<bool> func, params Func<bool>[] funcs) { return () => !func() && !funcs.Any(f => f()); }
	#endregion
}
