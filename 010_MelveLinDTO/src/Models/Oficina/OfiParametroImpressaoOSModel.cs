/*
 * Holds two print settings for a service order: a text value and a special order code.
 */
namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiParametroImpressaoOSModel
        {

        public string FatDebitoRevisaoLorneren { get; set; }

        public int CodOSEspecial { get; set; }

        }
    }
