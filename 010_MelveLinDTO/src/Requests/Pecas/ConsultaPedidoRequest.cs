/*
 * Collects the filters of an order search. Company and dealer are mandatory and bounded, while
 * every other filter is nullable, and a null value passes any attribute on it. Yes/no flags are
 * single chars that regular expressions restrict to S or N.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas
{
    public class ConsultaPedidoRequest
    {
        /// <summary>
        /// In the messages, {0}, {1} and {2} become the display name, the minimum and the maximum,
        /// so Empresa = 1000000 yields "O campo Empresa pode ter valores entre 0 e 999999. ".
        /// </summary>
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }
        public string? Pedido { get; set; }
        public string? PedidoSelrozo { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }

        [Range(0, 9999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? CodigoItem { get; set; }

        /// <summary>
        /// RegularExpression must match the whole value after the char is turned into a one-letter
        /// string, so only an uppercase 'S' or 'N' passes; 's' or 'X' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? TodosAindaNaoEmitidos { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? NaoSelecionaPedidosCancelados { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ApenasPedidosParcialmenteAtendidos { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ApenasPedidosIntegradosComComlink { get; set; }

        [Range(0, 99999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? CodigoFornecedor { get; set; }

        /// <summary>
        /// Accepts only 'G' or 'O', the two supplier kinds listed in the error message.
        /// </summary>
        [RegularExpression("[GO]", ErrorMessage = "O campo {0} aceita: G-> GeneralMotors O-> OutrosFornecedores. ")]
        public char? Tipo { get; set; }

        public string? PedidoMontadora { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? RimDrabetix { get; set; }
    }
}
