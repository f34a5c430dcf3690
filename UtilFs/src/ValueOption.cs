/*
 * Helpers for F# value options: conversion to a reference option, defaults, fallbacks and
 * conditional calls. The value option is always the last argument, and the Lazy variants invoke
 * their fallback only when it is None.
 */
using Microsoft.FSharp.Core;

namespace UtilFs
{
    public static class ValueOption
    {
        public static FSharpOption<T> toOption<T>(FSharpValueOption<T> vopt) => vopt.IsNone ? null : FSharpOption<T>.Some(vopt.Value);

        public static T getOrElse<T>(T d, FSharpValueOption<T> vopt) => vopt.IsNone ? d : vopt.Value;

        public static T getOrElseLazy<T>(FSharpFunc<Unit, T> d, FSharpValueOption<T> vopt) => vopt.IsNone ? d.Invoke(null) : vopt.Value;

        /// <summary>
        /// Returns c if it has a value, otherwise b: orElse(ValueSome 1, ValueNone) gives ValueSome
        /// 1.
        /// </summary>
        public static FSharpValueOption<T> orElse<T>(FSharpValueOption<T> b, FSharpValueOption<T> c) => c.IsNone ? b : c;

        public static FSharpValueOption<T> orElseLazy<T>(FSharpFunc<Unit, FSharpValueOption<T>> b, FSharpValueOption<T> c) => c.IsNone ? b.Invoke(null) : c;

        public static FSharpOption<U> bindRef<T, U>(FSharpFunc<T, FSharpOption<U>> f, FSharpValueOption<T> vopt) => vopt.IsNone ? null : f.Invoke(vopt.Value);

        public static void ifIsSome<T>(FSharpFunc<T, Unit> action, FSharpValueOption<T> vopt)
        {
            // On None nothing runs; on a value, action runs exactly once.
            if (vopt.IsNone) return;
            action.Invoke(vopt.Value);
        }
    }
}
