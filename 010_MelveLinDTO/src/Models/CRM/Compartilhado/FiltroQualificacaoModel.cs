namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroQualificacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }

        public FiltroQualificacaoModel() { }

        /// <summary>
        /// The contact and its sales file first, then the company and dealership they belong to.
        /// </summary>
        public FiltroQualificacaoModel(long contato, long ficha, int empresa, int revenda)
        {
            Contato = contato;
            Ficha = ficha;
            Empresa = empresa;
            Revenda = revenda;
        }
    }
}
