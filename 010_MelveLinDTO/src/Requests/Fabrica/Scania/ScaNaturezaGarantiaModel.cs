/*
 * Full natureza garantia record with manufacturer code, codes, description and two
 * single-character statuses. DtaInativacao is nullable, so an active record can leave it null.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaNaturezaGarantiaModel : ScaNaturezaGarantiaBaseModel
    {
        public int CodFabricante { get; set; }
        public char StatusCadastro { get; set; }
        public DateTime? DtaInativacao { get; set; }
        public string CodCaracterizacao { get; set; }
        public string CodNaturezaGarantia { get; set; }
        public string DescNaturezaGarantia { get; set; }
        public char StatusNatureza { get; set; }
        /// <summary>
        /// This IdNaturezaGarantia hides the base property, so a value set here is not seen through
        /// a ScaNaturezaGarantiaBaseModel reference.
        /// </summary>
        public int IdNaturezaGarantia { get; set; }
    }
}
