/*
 * Pairs an upload request (company, dealer, order number and the raw file bytes) with a result
 * type. The result reports a warning message, a success message and a log list of
 * ImportarArquivoTerceirosModel entries.
 */
using MelveLin.DTO.Models.Pecas;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas
{
    public class ImportarArquivoTerceirosWebRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(7)]
        public string Pedido { get; set; }

        /// <summary>
        /// Required only rejects a null array here; an empty byte array is not null, so it passes.
        /// </summary>
        [Required]
        public byte[] Arquivo { get; set; }
    }

    public class ImportarArquivosTerceirosWebResult
    {
        public string MensagemAviso { get; set; }
        public string MensagemSucesso { get; set; }
        public List<ImportarArquivoTerceirosModel> ArquivoTerceiroLog { get; set; }
    }
}
