/*
 * Wraps an IndisponibilidadeRevendaGet result together with its status code.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Indisponibilidade
    {
        public IndisponibilidadeRevendaGet Content { get; set; }

        public int StatusCode { get; set; }
    }
}
