/*
 * Adds one char Selecionado to the members inherited from CumPartnetModel, whose validation
 * attributes still apply.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class CumCumpasModel : CumPartnetModel
    {
        public char Selecionado { get; set; }
    }
}
