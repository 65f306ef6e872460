/*
 * Groups under SalesForceModel the stock records, their validation limits and the enums for
 * reserve and stock states. EstoqueFull holds the full stock row, and Estoque reuses it through
 * inheritance with Metodo and ValidadeReserva added on top. AlimentaEstoqueFullModel is a separate
 * shape with its own, mostly tighter limits. The remaining nested classes carry short code fields.
 * The nested types share no state; their rules come only from data annotation attributes, which
 * take effect when a validator runs over an instance.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Veiculo
{
    public class SalesForceModel
    {
        /// <summary>
        /// Estoque extends EstoqueFull, so it inherits every field and validation rule there; a
        /// change to EstoqueFull changes both shapes.
        /// </summary>
        public class Estoque : EstoqueFull
        {
            /// <summary>
            /// Required on a char cannot catch an unset value, since it then holds '\0', which
            /// counts as present.
            /// </summary>
            [Required]
            public char Metodo { get; set; }
            public DateTime? ValidadeReserva { get; set; }
        }


        public class EstoqueFull
        {
            /// <summary>
            /// Range is applied to a string here, so validation converts the text to an integer
            /// before comparing: "12345" passes, while "123456789" or text that is not a number
            /// fails.
            /// </summary>
            [Required]
            [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores inteiros entre 0 e 99999999.")]
            public string NumeroDN { get; set; }
            [Required]
            [MaxLength(17, ErrorMessage = "O campo aceita no máximo 17 caracteres.")]
            public string Chassi { get; set; }
            [Required]
            public DateTime DataInclusao { get; set; }
            [Required]
            public char StatusEnvio { get; set; }
            [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
            public string Modelo { get; set; }
            [MaxLength(255, ErrorMessage = "O campo aceita no máximo 255 caracteres.")]
            public string Versao { get; set; }
            [Range(0, 9999, ErrorMessage = "O campo aceita apenas valores inteiros entre 0 e 9999.")]
            public int AnoFabricacao { get; set; }
            [Range(0, 9999, ErrorMessage = "O campo aceita apenas valores inteiros entre 0 e 9999.")]
            public int AnoModelo { get; set; }
            [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
            public string Cor { get; set; }
            [MaxLength(400, ErrorMessage = "O campo aceita no máximo 400 caracteres.")]
            public string Opcionais { get; set; }
            public DateTime? DataEntradaEstoque { get; set; }
            /// <summary>
            /// Range with these bounds compares Preco as a double; a null Preco passes, since Range
            /// accepts a missing value.
            /// </summary>
            [Range(0, 99999999.99, ErrorMessage = "O campo aceita apenas valores decimais entre 0 e 99999999.99.")]
            public decimal? Preco { get; set; }
            public DateTime? DataUltimaAtualizacao { get; set; }
            [MaxLength(10, ErrorMessage = "O campo aceita no máximo 10 caracteres.")]
            public string Status { get; set; }
            public char? Estado { get; set; }
            public DateTime? DataEntregaCliente { get; set; }
            [MaxLength(2, ErrorMessage = "O campo aceita no máximo 2 caracteres.")]
            public string CodRetorno { get; set; }
            [MaxLength(250, ErrorMessage = "O campo aceita no máximo 250 caracteres.")]
            public string DesRetorno { get; set; }
        }

        public class AlimentaEstoqueFullModel
        {
            /// <summary>
            /// These limits differ from EstoqueFull, for example Cor 10 against 100 and Opcionais
            /// 144 against 400, so a value valid there may fail here.
            /// </summary>
            [Required]
            [MaxLength(10, ErrorMessage = "O campo aceita no máximo 10 caracteres.")]
            public string Cor { get; set; }
            [Required]
            [MaxLength(17, ErrorMessage = "O campo aceita no máximo 17 caracteres.")]
            public string Chassi { get; set; }
            [Required]
            [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
            public string Modelo { get; set; }

            [Required]
            public DateTime DtaEntrada { get; set; }
            /// <summary>
            /// DtaFimReserva is a non-nullable DateTime, so an unset value is DateTime.MinValue
            /// rather than null.
            /// </summary>
            public DateTime DtaFimReserva { get; set; }
            [MaxLength(144, ErrorMessage = "O campo aceita no máximo 144 caracteres.")]
            public string Opcionais { get; set; }
            [MaxLength(12, ErrorMessage = "O campo aceita no máximo 12 caracteres.")]
            public string VersaoRenault { get; set; }

            [Required]
            [Range(0, 9999, ErrorMessage = "O campo aceitar apenas valores entre 0 e 9999.")]
            public int AnoFabricacao { get; set; }

            [Required]
            [Range(0, 9999, ErrorMessage = "O campo aceitar apenas valores entre 0 e 9999.")]
            public int AnoModelo { get; set; }

            [Required]
            [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres.")]
            public string DesCor { get; set; }
            public DateTime? DtaEntregaReal { get; set; }

            /// <summary>
            /// MaxLength(1) allows at most one character, and Required is what rejects null, empty
            /// or whitespace-only text.
            /// </summary>
            [Required]
            [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
            public string StatusNFEntrada { get; set; }

            [Required]
            [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
            public string DesModelo { get; set; }

            [Required]
            [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
            public string ValVeiculoCR { get; set; }
            public char? UtilizaPrecoEdicao { get; set; }
            public char UtilizaPrecoPacote { get; set; }
            /// <summary>
            /// DefaultValue only records 'C' as metadata; a new instance still holds '\0' until
            /// something sets the property.
            /// </summary>
            [DefaultValue('C')]
            public char EnvioOpcionaisSalesforce { get; set; }

        }

        /// <summary>
        /// Members take values by position, Disponivel 0 and Reserva 1, so reordering changes the
        /// numeric value of each.
        /// </summary>
        public enum OperacaoReserva
        {
            Disponivel,
            Reserva
        }

        /// <summary>
        /// Values run from 0 for Transito to 10 for Imobilizado in declared order; inserting a
        /// member mid-list shifts every later value.
        /// </summary>
        public enum OperacaoEstoqueSalesForce
        {
            Transito,
            Estoque,
            Transferencia,
            Faturado,
            Reservado,
            Alocado,
            Inclusao,
            BloqQualidade,
            BloqComercial,
            Devolvido,
            Imobilizado
        }

        public class VeiculoNovoModel
        {
            [Required]
            [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
            public string NovoUsado { get; set; }
            [Required]
            [MaxLength(4, ErrorMessage = "O campo aceita no máximo 4 caracteres.")]
            public string Marca { get; set; }
        }

        /// <summary>
        /// Each field is a required short code: DispVenda and Localizacao take one character,
        /// Situacao up to two.
        /// </summary>
        public class VeiculoDisponivelSalesModel
        {
            [Required]
            [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
            public string DispVenda { get; set; }
            [Required]
            [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
            public string Localizacao { get; set; }
            [Required]
            [MaxLength(2, ErrorMessage = "O campo aceita no máximo 2 caracteres.")]
            public string Situacao { get; set; }

        }

        public class RetornaOpcionaisModel
        {
            [Required]
            [MaxLength(6, ErrorMessage = "O campo aceita no máximo 6 caracteres.")]
            public string OpcionalPub { get; set; }
            [Required]
            [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres.")]
            public string DesOpcional { get; set; }
        }
    }
}
