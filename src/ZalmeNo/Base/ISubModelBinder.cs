/*
 * Declares one method that passes a sub-model field name by string.
 */
namespace ZalmeNo.Base
{
    public interface ISubModelBinder
    {
        void SetSubModelFieldName(string fieldName);
    }
}
