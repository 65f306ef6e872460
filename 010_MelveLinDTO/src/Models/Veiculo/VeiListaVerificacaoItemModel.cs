/*
 * Repeats the five columns of VeiListaVerificacaoItemDTOModel without JsonIgnore on Ordem, and
 * adds the checklist description, a Delivery text of up to 15 characters and an IsCheck flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiListaVerificacaoItemModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("LISTA_VERIFICACAO")]
        public int ListaVerificacao { get; set; }
        [Column("CHECKLIST")]
        public int Checklist { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }

        [Column("DES_CHECKLIST")]
        public String DesChecklist { get; set; }
        [MaxLength(15, ErrorMessage = "O campo DELIVERY só pode ter no máximo de 15 caracteres.")]
        [Column("DELIVERY")]
        public String Delivery { get; set; }
        /// <summary>
        /// Only 'S' or 'N' match; a null IsCheck is not checked.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        [Column("ISCHECK")]
        public char? IsCheck { get; set; }
    }
}
