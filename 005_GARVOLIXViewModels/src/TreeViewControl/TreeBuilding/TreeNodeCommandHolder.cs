using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils.Generics;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding {
    [Serializable]
    public class TreeNodeCommandHolder:GenericComplexHolder<Type,Type,Type> {
        public static TreeNodeCommandHolder Instance = new TreeNodeCommandHolder();
        private TreeNodeCommandHolder():base(true) {
        }

        /// <summary>
        /// Задает для команды объект-данные, к которому он применяется, и его обработчик.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="node"></param>
        /// <param name="handler"></param>
        public void RegisterCommand(Type command, Type node, Type handler) {
            if (command == null || node == null || handler == null)
                throw new ArgumentException();
            // Command itself is rejected; only subclasses pass. A node type may be NodeDataBase
            // itself.
            if (!command.IsSubclassOf(typeof(Command)))
                throw new ArgumentException("TreeNodeCommandHolder Add command");
            if (!IsSameOrSubclass(node, typeof (NodeDataBase)))
                throw new ArgumentException("TreeNodeCommandHolder Add NodeDataBase");
            
            if(!handler.ImplementsInterface(typeof(ICommandHandler)))
                throw new ArgumentException("TreeNodeCommandHolder Add handler");
            SetValue(command, node, handler);
        }

        public List<ICommandBase> GetCommands(ItemData data) {
            var list = new List<ICommandBase>();
            if (data == null)
                return list;
            //выбираем классы данных, начиная с класса, присланного в параметре, и заканчивая базовым классом данных (ItemData, не включая его)
            //т.к. нам пофиг, свои команды они зарегистрировали или нет, нам нужно все равно зарегистрировать все возможные команды
            var classList = new List<Type>();
            // Walks the runtime type and its bases, stopping before ItemData, so commands
            // registered on a base data type also apply to derived ones.
            var cur = data.GetType();
            while (cur != null && cur!=typeof(ItemData)) {
                classList.Add(cur);
                cur = cur.BaseType;
            }
           
            //для всех комманд
            foreach (var pair in _collection) {
                //проходим по всем зарезервированным данным
                foreach (var pair2 in pair.Value) {
                    //если по данные относятся установленному типу ноды, то регистрируем
                    if(classList.Contains(pair2.Key)) {
                        var comm = (ICommandBase) Activator.CreateInstance(pair.Key);
                        // The handler is only created when the command accepts this data.
                        if (comm.CanRegister(data)) {
                            var handler = (ICommandHandler) Activator.CreateInstance(pair2.Value);
                            comm.SetData(handler, data);
                            list.Add(comm);      
                        }
                        
                    }
                }
            }
            return list;
        }

        public void Clear() {
            // Node view models already built keep the command lists they got.
            _collection.Clear();
        }

        private static bool IsSameOrSubclass(Type currentType, Type baseType) {
            return currentType.IsSubclassOf(baseType) || currentType == baseType;
        }
    }
}
