/*
 * Chains wrappers around a piece of work, each given the rest of the chain to call.
 */
using System;

namespace WelreZa.Utilities
{
    /// <summary>
    /// AspectF 式的切面链: Combine 在工作外面再包一层, Do 经过整条链执行工作
    /// </summary>
    public class Aspect
    {
        private Action<Action> _chain;

        public static Aspect Define
        {
            get { return new Aspect(); }
        }

        public Aspect Combine(Action<Action> aspect)
        {
            Action<Action> inner = _chain;
            // The inner chain is captured before reassigning, so Combine(A).Combine(B).Do(w) runs
            // A(() => B(w)): the first aspect is outermost.
            _chain = inner == null ? aspect : work => inner(() => aspect(work));
            return this;
        }

        public void Do(Action work)
        {
            if (_chain == null) work();
            else _chain(work);
        }
    }
}
