using System;
using System.Threading.Tasks;
using GARVOLIX.Utils;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Базовый класс состояния потока
    /// </summary>
    internal abstract class StateBase
    {
        /// <summary>
        /// Контекст базового состояния
        /// </summary>
        protected readonly IBaseStreamMediaSource Context;

        protected StateBase(IBaseStreamMediaSource context)
        {
            Context = context;
        }

        /// <summary>
        /// Получить состояние медиа-источника
        /// </summary>
        public abstract MediaSourceStatus Status { get; }

        /// <summary>
        /// Обработать сообщение перехода в текущее состояние
        /// </summary>
        public abstract void Accept();
        /// <summary>
        /// Создание нативного плеера
        /// </summary>
        /// <param name="windowHandle"></param>
        public abstract void Open(IntPtr windowHandle);
        /// <summary>
        /// Включить воспроизведение
        /// </summary>
        public abstract void Play();
        /// <summary>
        /// Поставить в паузу
        /// </summary>
        public abstract void Pause();
        /// <summary>
        /// Освободить внутренние ресурсы
        /// </summary>
        public abstract void Close();

        public virtual void SwitchOff()
        { 
        }

        public virtual void SetAspectRatio(bool original)
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Обработать сообщение об утере соединения
        /// </summary>
        public virtual void OnConnectionLost()
        {
          // The handler runs on a pool thread, so the caller (for example a service callback) is
          // never blocked by the close.
          Task.Factory.StartNew(() =>
                                    {
                                        // The wait is about a third of a second before the close
                                        // and the restart request.
                                        System.Threading.Thread.Sleep(333);
                                        Context.GoToClosingState(this);
                                        Context.RaiseNeedRestart();
                                    });
        }
    }
}
