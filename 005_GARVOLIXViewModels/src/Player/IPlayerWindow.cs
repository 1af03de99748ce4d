namespace GARVOLIX.ViewModels.Player
{
    /// <summary>
    /// Главное окно отдельного процесса плеера. Пункты меню, открывающие архив в операторе,
    /// ничего не делают, когда главное окно приложения - окно плеера.
    /// </summary>
    public interface IPlayerWindow
    {
    }
}
