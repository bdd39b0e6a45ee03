/*
 * Walks the same step chain as SerializeVersionConvertorBase, but the registered steps are
 * parameterless actions, run for their side effects in the order GetList yields them from from to
 * to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Versioning
{
    public abstract class VersionConvertorBase
    {

        protected abstract void BuildFunctionList(Versionable<Action> funcList);

        public void Convert(Version from, Version to)
        {
            Versionable<Action> actions = new Versionable<Action>();
            BuildFunctionList(actions);
            IEnumerable<Action> tasks = actions.GetList(from, to);
            foreach (Action task in tasks)
            {
                task.Invoke();
            }
        }
    }
}
