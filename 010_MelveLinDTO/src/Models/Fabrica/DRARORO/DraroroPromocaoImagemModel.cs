/*
 * Wraps a single image string for a DRARORO promotion.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class DraroroPromocaoImagemModel
    {
        public string Imagem { get; set; }
    }
}
