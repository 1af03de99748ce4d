/*
 * A first-in, first-out queue of export elements that serves as each step's input. Push appends to
 * the tail, PushFirst places an element at the head so it is taken next, and Take removes and
 * returns the head or returns null when the queue is empty.
 */
using System.Collections.Generic;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    class ExportStepInput : IExportStepInput
    {
        readonly LinkedList<IExportElement> _inputData;

        public ExportStepInput()
        {
            _inputData = new LinkedList<IExportElement>();
        }

        public ExportStepInput(IEnumerable<IExportElement> elements)
        {
            // A null sequence yields an empty queue. Otherwise the elements are copied in their
            // original order.
            _inputData = elements == null ? new LinkedList<IExportElement>() : new LinkedList<IExportElement>(elements);
        }

        /// <summary>
        /// Specifies how many elements lies in the step queue
        /// </summary>
        public int Count()
        {
            return _inputData.Count;
        }

        public void Clear()
        {
            _inputData.Clear();
        }

        public void Push(IExportElement element)
        {
            _inputData.AddLast(element);
        }

        public void Push(IEnumerable<IExportElement> elements)
        {
            foreach (IExportElement exportElement in elements)
            {
                _inputData.AddLast(exportElement);
            }
        }

        public void PushFirst(IExportElement element)
        {
            _inputData.AddFirst(element);
        }

        /// <summary>
        /// The pipeline drains queues by calling this until it returns null.
        /// </summary>
        public IExportElement Take()
        {
            if (_inputData.First != null)
            {
                IExportElement exportElement = _inputData.First.Value;
                _inputData.RemoveFirst();
                return exportElement;
            }
            return null;
        }
    }
}
