namespace GARVOLIX.ViewModels.Utilities
{
    /// <summary>
    /// Изменяемое поле редактируемой сущности (элемент списка EditEntityModelBase.Properties).
    /// </summary>
    public class EntityProperty
    {
    }
}
