/*
 * Groups a brand's full new values with the key of the record they replace.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraMarcaEstruturaUpdateModel
    {
        #region Propriedades

        public FraMarcaModel NovosDadosRegistro { get; set; }
        public FraMarcaBaseModel IdentificadorRegistro { get; set; }

        #endregion
    }
}
