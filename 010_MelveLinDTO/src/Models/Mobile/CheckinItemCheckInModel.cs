/*
 * Models photo evidence for a checklist item. A base key holds company, dealer, contact, step and
 * item. A stored record adds photo id, order number, note, item description and file path. A
 * request shape carries every field as text plus the uploaded file, and a response returns the
 * saved path and photo id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    public class MobChecklistMecEvidenciaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Passo { get; set; }
        public int Item { get; set; }
    }
    public class MobChecklistMecEvidenciaModel : MobChecklistMecEvidenciaBaseModel
    {
        public long IdFoto { get; set; }
        public int? NroOS { get; set; }
        public string Observacao { get; set; }
        public string DescricaoItem { get; set; }
        public string Arquivo { get; set; }
    }
    public class MobChecklistMecEvidenciaRequestModel
    {
        /// <summary>
        /// Keys are strings here, unlike the numeric keys of the stored record, so they arrive
        /// unparsed.
        /// </summary>
        public string Empresa { get; set; }
        public string Revenda { get; set; }
        public string NroOS { get; set; }
        public string NroCheckin { get; set; }
        public string Passo { get; set; }
        public string Item { get; set; }
        [Display(Name= "File")]
        public Microsoft.AspNetCore.Http.IFormFile Arquivo { get; set; }
        public string NomeArquivo { get; set; }
        public string Observacao { get; set; }
    }
    public class MobChecklistMecEvidenciaResponse
    {
        public string CaminhoArquivo { get; set; }
        public long IdFoto { get; set; }
    }
}
