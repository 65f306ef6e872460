/*
 * Models records keyed by EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO and NRO_DEVOLUCAO.
 * The full model adds history, date, amount and optional operation and user. The update model
 * keeps the old key in Original* properties beside the new values.
 * FinDevolucaoEstruturaUpdateModel carries new data and identifier as its two properties, the same
 * two parts the update constructor takes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinDevolucaoBaseModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The bound 999999999999 does not fit an int, so the literal is a long and the
        /// RangeAttribute(double, double) constructor is chosen; values of up to twelve digits
        /// pass.
        /// </summary>
        [Required, Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("TITULO")]
        public long Titulo { get; set; }

        /// <summary>
        /// Duplicata and Tipo are limited to two characters; as strings, Required also rejects null
        /// and, by default, empty strings.
        /// </summary>
        [Required, MaxLength(2)]
        [Column("DUPLICATA")]
        public string Duplicata { get; set; }

        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required, MaxLength(2)]
        [Column("TIPO")]
        public string Tipo { get; set; }

        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("NRO_DEVOLUCAO")]
        public int NroDevolucao { get; set; }
    }

    public class FinDevolucaoModel : FinDevolucaoBaseModel
    {
        [Required, MaxLength(400)]
        [Column("HISTORICO")]
        public string Historico { get; set; }

        [Required]
        [Column("DTA_DEVOLUCAO")]
        public DateTime DtaDevolucao { get; set; }

        /// <summary>
        /// No Range is applied, so any decimal value, including 0, passes validation.
        /// </summary>
        [Required]
        [Column("VAL_DEVOLUCAO")]
        public decimal ValDevolucao { get; set; }

        [Column("OPERACAO")]
        public long? Operacao { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }
    }

    public class FinDevolucaoUpdateModel : FinDevolucaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalTitulo { get; set; }
        public string OriginalDuplicata { get; set; }
        public int OriginalCliente { get; set; }
        public string OriginalTipo { get; set; }
        public int OriginalNroDevolucao { get; set; }

        /// <summary>
        /// Old key fields come from registroOriginal and everything else from registroBase.
        /// Changing NroDevolucao from 1 to 2 yields OriginalNroDevolucao 1 and NroDevolucao 2,
        /// while Historico, DtaDevolucao, ValDevolucao, Operacao and Usuario take registroBase's
        /// values.
        /// </summary>
        public FinDevolucaoUpdateModel(FinDevolucaoModel registroBase, FinDevolucaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalTitulo = registroOriginal.Titulo;
            Titulo = registroBase.Titulo;

            OriginalDuplicata = registroOriginal.Duplicata;
            Duplicata = registroBase.Duplicata;

            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;

            OriginalTipo = registroOriginal.Tipo;
            Tipo = registroBase.Tipo;

            OriginalNroDevolucao = registroOriginal.NroDevolucao;
            NroDevolucao = registroBase.NroDevolucao;

            Historico = registroBase.Historico;
            DtaDevolucao = registroBase.DtaDevolucao;
            ValDevolucao = registroBase.ValDevolucao;
            Operacao = registroBase.Operacao;
            Usuario = registroBase.Usuario;
        }
    }

    /// <summary>
    /// NovosDadosRegistro is the new full record, and IdentificadorRegistro is the key of the row
    /// being changed.
    /// </summary>
    public class FinDevolucaoEstruturaUpdateModel
    {
        public FinDevolucaoModel NovosDadosRegistro { get; set; }
        public FinDevolucaoBaseModel IdentificadorRegistro { get; set; }
    }
}
