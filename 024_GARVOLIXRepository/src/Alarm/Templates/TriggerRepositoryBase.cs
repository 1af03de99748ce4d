/*
 * Base for trigger repositories whose subclasses keep a cached list per template. After the base
 * Update or Delete, it removes the key the subclass builds from the entity's TemplateGuid, so the
 * next by-template read reloads. The key is removed even when the base method returned early
 * because no row matched.
 */
#region using

using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;

#endregion

namespace GARVOLIX.Repository.Alarm.Templates
{
    public abstract class TriggerRepositoryBase<T, E> : RepositoryBase<T, E> 
        where T : class, new()
        where E : MarshalTriggerBase
    {
        protected abstract string GetByTemplateCacheKey(string templateGuid);

        public override void Update(E mEntity)
        {
            var key = GetByTemplateCacheKey(mEntity.TemplateGuid.ToString());

            base.Update(mEntity);

            _repositoryCache.Remove(key);
        }

        public override void Delete(E mEntity)
        {
            var key = GetByTemplateCacheKey(mEntity.TemplateGuid.ToString());

            base.Delete(mEntity);

            _repositoryCache.Remove(key);
        }
    }
}
