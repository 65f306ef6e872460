/*
 * Data shapes for discarding a contact or inactivating a customer: a permission pair, the
 * validated request that records a discard, the parameters and answer of an interest check, and a
 * discard reason record. Only GravarDescarteModel carries validation attributes. The
 * interest-check parameters hold Empresa, Revenda and Contato as strings, while the other models
 * hold those values as numbers.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.VeiculoCompartilhado.Model
{
    public class RetornaPermissoesUsuarioInativarDescartarClienteModel
    {
        public bool TemPermissaoDescartarCliente { get; set; }
        public bool TemPermissaoInativarCliente { get; set; }
    }

    /// <summary>
    /// The Range limits match their error texts: Usuario alone accepts 0, and every other id starts
    /// at 1. For Contato, the mix of an int and a long literal selects the double overload of
    /// RangeAttribute, so 9999999999 passes and 10000000000 fails.
    /// </summary>
    public class GravarDescarteModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Número máximo de Empresa deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Número máximo de Revenda deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Número máximo de Usuario deve estar entre 0 e 999999.")]
        public int Usuario { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "Número máximo de Cliente deve estar entre 1 e 999999.")]
        public int Cliente { get; set; }

        [Required]
        [Range(1, 9999999999, ErrorMessage = "Número máximo de Contato deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text by default; no length limit is
        /// set.
        /// </summary>
        [Required]
        public string MensagemDescarte { get; set; }

        /// <summary>
        /// On a non-nullable bool, Required cannot fail, because false is still a value, so each of
        /// these flags is taken exactly as sent.
        /// </summary>
        [Required]
        public bool InativarCliente { get; set; }

        [Required]
        public bool Procon { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "Número máximo de MotivoDescarte deve estar entre 1 e 999999.")]
        public int MotivoDescarte { get; set; }

        [Required]
        public bool PerguntaFalouComCliente { get; set; }
    }

    public class ParametrosVerificaInteresseContato
    {
        public string Contato { get; set; }
        public string Empresa { get; set; }
        public string Revenda { get; set; }
    }

    public class RespostaVerificaInteresseContato
    {
        public bool PossuiInteresse { get; set; }
        public bool LiberaAbaRegistar { get; set; }
        public string MensagemErro { get; set; }
    }

    public class ReturnDescartarContato
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Motivo { get; set; }
        public string DesMotivo { get; set; }
        /// <summary>
        /// A single character code, which is '\0' when not set.
        /// </summary>
        public Char TipoMotivo { get; set; }
    }
}
