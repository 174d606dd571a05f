/*
 * Builds and combines parameterless boolean delegates so conditions can be stored and evaluated
 * later; All, Any and Not return new delegates that rerun the wrapped ones on every call.
 */
using System;
using System.Linq;

public class BoolFunc {
    public static Func<bool> TRUE = True;
    public static Func<bool> FALSE = False;

    public static bool True() => true;
    /// <summary>
    /// With no functions given this is true; otherwise evaluation stops at the first function
    /// returning false.
    /// </summary>
    public static bool True(params Func<bool>[] funcs) => !funcs.Any(f => !f());
    public static bool False() => false;

    /// <summary>全部为真</summary> 
    public static Func<bool> All(params Func<bool>[] funcs) => All(true, funcs);
    /// <summary>是否有全部指定值?</summary> 
    public static Func<bool> All(bool value, params Func<bool>[] funcs) => () => !funcs.Any(f => f() != value);
    /// <summary>有一个为真</summary> 
    public static Func<bool> Any(params Func<bool>[] funcs) => Any(true, funcs);
    /// <summary>是否有任一指定值</summary> 
    public static Func<bool> Any(bool value, params Func<bool>[] funcs) => () => funcs.Any(f => f() == value);
    /// <summary>表达式求反</summary> 
    public static Func<bool> Not(Func<bool> func) => () => !func();
    /// <summary>
    /// True only when func and every one of funcs return false, stopping at the first true.
    /// </summary>
    public static Func<bool> Not(Func<bool> func, params Func<bool>[] funcs) => () => !func() && !funcs.Any(f => f());
}
