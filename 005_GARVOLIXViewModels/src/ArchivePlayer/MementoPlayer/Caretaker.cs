/*
 * Holds the one Memento that player view models read and overwrite.
 */
using System;

namespace GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer
{
    public sealed class Caretaker : ICaretaker
    {
        public Memento Memento { get; set; }


        private Guid _guid = Guid.NewGuid();
    }
}
