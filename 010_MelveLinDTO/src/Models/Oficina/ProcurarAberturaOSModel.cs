/*
 * Search filter that always carries company and store, with optional contact, client and plate
 * criteria.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ProcurarAberturaOSModel
    {
        /// <summary>
        /// Nullable, so a request that leaves it unset can be told apart from false.
        /// </summary>
        public bool? TodosContatos { get; set; }
        public long? Contato { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
        public string Placa { get; set; }
    }
}
