/*
 * Defines vehicle checklist rows and the request and response shapes around them.
 * OfiChkVeiculoItemModel holds one row with range-checked numbers. MostraCheckListResponse extends
 * it with Ok and Nok marks, and TelaCheklList wraps a list of those with a bool.
 * AtualizaListaCheckListRequest adds a list of per-row updates to the Empresa, Revenda, Contato,
 * Tipo and Usuario request. Each remaining type holds one to four values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina.Checklist
{
    public class OfiChkVeiculoItemModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda is bounded to 0–99 here, narrower than the 0–999999 used for Empresa, so 100
        /// fails validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound 9999999999 exceeds the int range, so this uses the double Range
        /// overload: a Contato of 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Required]
        [Column("TIPO")]
        public char Tipo { get; set; }

        [Required]
        [Column("DTA_REALIZACAO")]
        public DateTime DtaRealizacao { get; set; }

        [Required]
        [Range(0, 99999,ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORDEM")]
        public int Ordem { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage =  "Campo pode ter no máximo de 5 digitos")]
        [Column("CHECKLIST")]
        public int Checklist { get; set; }

        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        
        [MaxLength(100)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// DesChecklist must be non-blank and at most 600 characters long, while Observacao above
        /// is optional and capped at 100.
        /// </summary>
        [Required]
        [MaxLength(600)]
        [Column("DES_CHECKLIST")]
        public string DesChecklist { get; set; }
   }

    public class MostraCheckListRequest
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public long? Contato { get; set; }
        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so Tipo passes only as 'R'
        /// or 'E'; 'r' or 'X' fails with this message. Empresa, Revenda and Contato are nullable
        /// here.
        /// </summary>
        [RegularExpression("[RE]", ErrorMessage = "Check list Recebimento ou de Entrega: R ou E.")]
        public char Tipo { get; set; }
    }

    public class MostraCheckListResponse: OfiChkVeiculoItemModel
    {
        public char Ok { get; set; }
        public char Nok { get; set; }

    }

    public class TelaCheklList
    {
        public bool HabilitaBotacao { get; set; }
        public List<MostraCheckListResponse> ListaCheckList { get; set; }
    }
    /// <summary>
    /// Every field is nullable, so an update item can omit Ok, Nok, CheckList or Ordem.
    /// </summary>
    public class ItemCheckListAtualizar
    {
       
            public char? Ok { get; set; }
            public char? Nok { get; set; }
            public int? CheckList { get; set; }
            public int? Ordem { get; set; }
            public string Observacao { get; set; }
        

    }

    public class AtualizaCkeckListRequest
    {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public long Contato { get; set; }
		    [RegularExpression("[RE]", ErrorMessage = "Check list Recebimento ou de Entrega: R ou E.")]
		    public char Tipo { get; set; }
            public int Usuario { get; set; }
    }

    /// <summary>
    /// Combines the header inherited from AtualizaCkeckListRequest, including its R/E check on
    /// Tipo, with the list of items to apply.
    /// </summary>
    public class AtualizaListaCheckListRequest : AtualizaCkeckListRequest

    {
        public List<ItemCheckListAtualizar> ListaCheckListRequest { get; set; }
    }

    public class ItemTipoServicoSolicitacao
    {
        public string TipoServico { get; set; }
        public char? TipoServicoOs { get; set; }
    }

    public class ItemOfiCheckVeiculo
    {
        public DateTime? DataRealizacao { get; set; }
    }

    public class ItemEnviaMensagem
    {
        public int Usuario { get; set; } 
        public string Placa { get; set; } 
        public int NroOs { get; set; }
        public string Nome { get; set; }

    }

    public class ItemCheckListEntregaSituacao
    {
        public char Situacao { get; set; }
    }

    public class ItemCheckListEntregaOkNok
    {
        public char Ok { get; set; }
        public char Nok { get; set; }
    }
}
