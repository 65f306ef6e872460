namespace MelveLin.Infra.Utils
{
    /// <summary>
    /// Extension form of CNPUtilsInfra.ConverteObjeto, as the modules call it on the record
    /// (item.ConverteObjeto&lt;OutroModelo&gt;()): a new T with the values of the properties both share.
    /// </summary>
    public static class ConverteObjetoExtensions
    {
        public static T ConverteObjeto<T>(this object registro, string[] propriedadesIgnoradas = null) where T : new()
        {
            return CNPUtilsInfra.ConverteObjeto<T>(registro, propriedadesIgnoradas);
        }
    }
}
