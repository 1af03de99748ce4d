using System;
using System.Collections.Generic;
using System.Drawing;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Метаданные команды: заголовок, подсказка и иконка. A command whose state carries its own
    /// name (NameCommandState) shows that name, hint and glyph where they are set.
    /// </summary>
    public class CommandMetadata : ICommandMetadata
    {
        public CommandMetadata(Image glyph, string caption, string hint)
        {
            Glyph = glyph;
            Caption = caption;
            Hint = hint;
        }

        public string Caption { get; private set; }

        public string Hint { get; private set; }

        public Image Glyph { get; private set; }

        public Image GetGlyph(CommandState state)
        {
            var nameState = state as NameCommandState;
            return nameState != null && nameState.Glyph != null ? nameState.Glyph : Glyph;
        }

        public string GetCaption(CommandState state)
        {
            var nameState = state as NameCommandState;
            return nameState != null && nameState.Name != null ? nameState.Name : Caption;
        }

        public string GetHint(CommandState state)
        {
            var nameState = state as NameCommandState;
            return nameState != null && nameState.Hint != null ? nameState.Hint : Hint;
        }
    }

    /// <summary>
    /// Общий холдер метаданных команд по их идентификаторам; заполняется при старте приложения.
    /// </summary>
    public class CommandMetadataHolder
    {
        private static readonly CommandMetadataHolder _instance = new CommandMetadataHolder();
        private readonly Dictionary<Guid, ICommandMetadata> _metadata = new Dictionary<Guid, ICommandMetadata>();

        public static CommandMetadataHolder Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Задать метаданные команды; a second call for the same id replaces them.
        /// </summary>
        public void SetMetadata(Guid id, Image glyph, string caption, string hint = null)
        {
            lock (_metadata)
            {
                _metadata[id] = new CommandMetadata(glyph, caption, hint);
            }
        }

        /// <summary>
        /// Метаданные команды или null, если для неё ничего не задано.
        /// </summary>
        public ICommandMetadata GetMetadata(Guid id)
        {
            lock (_metadata)
            {
                ICommandMetadata metadata;
                return _metadata.TryGetValue(id, out metadata) ? metadata : null;
            }
        }
    }

    /// <summary>
    /// Выполняет команду, выбранную в меню.
    /// </summary>
    public static class CommandExecutor
    {
        /// <summary>
        /// Returns true when the command ran; a null command or one its handler refused gives false.
        /// </summary>
        public static bool Execute(ICommand command)
        {
            return command != null && command.Execute();
        }
    }
}
