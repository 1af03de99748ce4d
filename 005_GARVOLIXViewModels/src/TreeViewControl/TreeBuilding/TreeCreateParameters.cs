using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding {
    /// <summary>
    /// Объект для передачи произвольных параметров в INodeProvider дерева
    /// </summary>
    public class TreeCreateParameters {
        public readonly Dictionary<string,object> Parameters;

        /// <summary>
        /// Each instance gets its own empty dictionary.
        /// </summary>
        public TreeCreateParameters() : this(new Dictionary<string, object>()) {

        }

        public TreeCreateParameters(Dictionary<string,object> parameters) {
            // The given dictionary is kept, not copied, so the caller's later changes show here.
            Parameters = parameters;
        }

        public object GetParameter(string key) {
            object ret;
            
            // A missing key gives null, the same as a key stored with null.
            return Parameters.TryGetValue(key, out ret) ? ret : null;
        }

        public T GetParameter<T>(string key) {
            var obj = GetParameter(key);
            // A missing key, a null value or a value of another type all give default(T). For
            // value types, 0 or false cannot be told apart from an absent key.
            if (obj == null || !(obj is T)) {
                return default(T);
            }
            return (T)obj;
        }

        /// <summary>
        /// Клонирует объект
        /// </summary>
        /// <returns></returns>
        public TreeCreateParameters Clone() {
            // Shallow copy: keys are re-added to a new dictionary but the values are shared.
            var ret = new TreeCreateParameters();
            foreach (var para in Parameters) {
                ret.Parameters.Add(para.Key, para.Value);
            }
            return ret;
        }

        /// <summary>
        /// Обновляет параметры действия с дерева
        /// </summary>
        /// <param name="parameters">Новые параметры</param>
        /// <param name="createNew">true - добавляет новае параметры в Parameters, если parameters.keys.containts(Parameters.keys) = false,
        /// false - игнорирует новые параметры</param>
        public void UpdateParameters(Dictionary<string, object> parameters, bool createNew) {
            foreach (var para in parameters) {
                // Existing keys are always overwritten. Unknown keys are added only when createNew
                // is true.
                if (Parameters.ContainsKey(para.Key)) {
                    Parameters[para.Key] = para.Value;
                }
                else if (createNew) {
                    Parameters.Add(para.Key, para.Value);
                }
            }
        }
    }
}
