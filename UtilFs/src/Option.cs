/*
 * Option helpers: attempt turns a call that throws into None, and MaybeBuilder supplies the Bind,
 * Return, ReturnFrom and Zero members an F# computation expression needs, with null standing for
 * None so a failed Bind stops the chain.
 */
using System;

using Microsoft.FSharp.Core;

namespace UtilFs
{
    public static partial class Option
    {
        public static MaybeBuilder maybe { get; } = new MaybeBuilder();

        public static FSharpOption<T> attempt<T>(FSharpFunc<Unit, T> f)
        {
            // Any exception becomes None; f receives null as its unit argument.
            try { return FSharpOption<T>.Some(f.Invoke(null)); } catch (Exception) { return null; }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class MaybeBuilder
        {
            public FSharpOption<TResult> Bind<T, TResult>(FSharpOption<T> m, FSharpFunc<T, FSharpOption<TResult>> f) => m == null ? null : f.Invoke(m.Value);

            public FSharpOption<T> Return<T>(T x) => FSharpOption<T>.Some(x);

            public FSharpOption<T> ReturnFrom<T>(FSharpOption<T> m) => m;

            public FSharpOption<T> Zero<T>() => null;
        }
    }
}
