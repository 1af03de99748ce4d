namespace GARVOLIX.Controls.Helpers
{
    /// <summary>
    /// View model that takes the validation state of its editors: the controls' validation helper
    /// (GARVOLIX.Controls.Helpers.ValidationHelperBase in part 003) reports each editor's error state
    /// with the editor's Uid. Declared here, in the namespace both parts import, because the view
    /// models of this part implement it and part 003 references this part.
    /// </summary>
    public interface IValidationHandler
    {
        /// <summary>
        /// Перехватывает состояние ошибки конвертера.
        /// </summary>
        /// <param name="hasError">True - если есть ошибка.</param>
        /// <param name="uid">Идентификатор контрола.</param>
        void HandleValidationError(bool hasError, string uid);
    }
}
