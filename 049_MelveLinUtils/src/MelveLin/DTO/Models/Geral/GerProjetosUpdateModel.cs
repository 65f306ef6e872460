/*
 * Adds the earlier EmpresaRevenda and Issue values to GerProjetosModel, alongside the inherited
 * current ones.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Geral
{
    public class GerProjetosUpdateModel : GerProjetosModel
    {
        public string EmpresaRevendaOriginal { get; set; }
        public string IssueOriginal { get; set; }
    }
}
