/*
 * Lists three binder scope types, with Model at 0 as the default.
 */
using ZalmeNo.Base;

namespace ZalmeNo.Base
{
    public enum BinderScopeType
    {
        Model, GlobalModel, ScopeModel
    }
}
