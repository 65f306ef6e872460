namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// An update of a GM CRM lead to write (CacIntegraCrmGM.FazIntegracao): the contact whose lead
    /// is updated, the update method, its option, the GM reason code (-1 for none), whether the
    /// vehicle is new and whether the lead closes. The contact must be given.
    /// </summary>
    public class CacFazIntegracaoGM
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public long? contato { get; set; }
        public int metodo { get; set; }
        public bool opcao { get; set; }
        public int motivoGM { get; set; }
        public bool veiculoNovo { get; set; }
        public bool fecha { get; set; }
    }
}
