/*
 * Holds one checklist entry: an optional code, a description and a nullable single-character
 * status.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaRegistrosCheckListStarclassModel
    {
        public int? Checklist { get; set; }
        public string DesChecklist { get; set; }
        public char? Status { get; set; }
    }  

}
