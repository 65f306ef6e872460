namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Labour item to change, with the code (MaoDeObraUpdate) of the record being changed.
    /// </summary>
    public class OfiMaoDeObraUpdate : OfiMaoDeObraModel
    {
        public string MaoDeObraUpdate { get; set; }
    }
}
