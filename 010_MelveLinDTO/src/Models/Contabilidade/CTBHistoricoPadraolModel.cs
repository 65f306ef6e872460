/*
 * Holds one lowercase empresa field, typed as string rather than int.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class CTBHistoricoPadraolModel
    {
        public string empresa { get; set; }
    }
}
