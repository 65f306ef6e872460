/*
 * Adds the NfReferencial number, series, transaction and counter to NotaComissaoFIBaseModel. The
 * series is capped at five characters and the transaction at three.
 */
using System.ComponentModel.DataAnnotations;
using static System.Net.Mime.MediaTypeNames;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterDadosDocImportRequestModel : NotaComissaoFIBaseModel
    {
            /// <summary>
            /// Required does not guard NfReferencialNota or NfReferencialContador, because an
            /// omitted value binds as 0.
            /// </summary>
            [Required]
            public long NfReferencialNota { get; set; }
            [Required]
            [MaxLength(5)]
            public string NfReferencialSerie { get; set; }
            [Required]
            [MaxLength(3)]
            public string NfReferencialTransacao { get; set; }
            [Required]
            public int NfReferencialContador { get; set; }
    }
}
