/*
 * Pairs the new field values of an item record with the separate key that identifies which stored
 * record they replace.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraItemEstoqueEstruturaUpdateModel
    {
        #region Propriedades

        public FraItemEstoqueModel NovosDadosRegistro { get; set; }
        public FraItemEstoqueBaseModel IdentificadorRegistro { get; set; }

        #endregion
    }
}
