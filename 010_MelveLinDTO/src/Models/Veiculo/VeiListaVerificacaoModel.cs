/*
 * Describes a verification list per Empresa and Revenda. It has a required description of up to 40
 * characters and holds the family types twice, as the TipoFamilia string and as a
 * VeiListaVerificacaoTipoFamilia object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiListaVerificacaoModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("LISTA_VERIFICACAO")]
        public int ListaVerificacao { get; set; }
        [Required(ErrorMessage = "O Campo DesListaVerificacao deve ser preenchido.")]
        [StringLength(40, ErrorMessage = "O Campo DesListaVerificacao só pode ter no máximo 40 caracteres")]
        [Column("DES_LISTA_VERIFICACAO")]
        public string DesListaVerificacao { get; set; }
        [Column("CHECKLISTID")]
        public int? CheckListID { get; set; }
        [Column("TIPO_FAMILIA")]
        public String TipoFamilia { get; set; }
        /// <summary>
        /// Unlike the other members, this one has no Column attribute.
        /// </summary>
        public VeiListaVerificacaoTipoFamilia ControleTipoFamilia { set; get; }
    }
}
