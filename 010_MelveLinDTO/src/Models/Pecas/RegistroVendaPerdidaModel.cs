using MelveLin.DTO.Models.Geral;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Lost-sale reason; TipoMotivo and RegistroAutomatico are single letters, and only
    /// RegistroAutomatico is checked against S or N.
    /// </summary>
    public class MotivoVendaPerdidaModel
    {
        public int CodigoMotivo { get; set; }

        [MaxLength(30)]
        public string DescricaoMotivo { get; set; }

        /// <summary>
        /// Representa a mensagem de alerta/confirmacao referente ao motivo de perda
        /// </summary>
        public string MensagemAlerta { get; set; }

        /// <summary>
        /// S - Sistema, U - Usuario
        /// Normalmente abordagem: Limitar o que o Usuario Pode Manipular Livremente(Cadastrar, alterar dados, remover registros, etc).
        /// Em TipoMotivo temos apenas duas opcoes possiveis: 'S' OU 'U'.
        /// </summary>
        [MaxLength(1)]
        public string TipoMotivo { get; set; }

        /// <summary>
        /// S - Automatico, N - Manual
        /// A principio vamos referenciar com o 'TipoMotivo', aonde TipoMotivo = 'U'(Manual) & TipoMotivo = 'S'(Automatico)
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Retorna S para registro Automatico ou N para registro manual")]
        public string RegistroAutomatico { get; set; }
    }

    /// <summary>
    /// Input for registering one lost sale. Required has no effect on value-type fields, so a
    /// missing int or double arrives as zero and passes validation.
    /// </summary>
    public class ParametrosRegistroVendaPerdidaModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public int CodigoEstoque { get; set; }

        [Required]
        public int CodigoMotivo { get; set; }

        [Required]
        public double Preco { get; set; }

        public double? PrecoCompetitivo { get; set; }

        [Required]
        public int Quantidade { get; set; }

        public long? Contato { get; set; }

        public int? Cliente { get; set; }

        public DateTime? DataProcessamento { get; set; }
    }

    /// <summary>
    /// Registers a lost service contact; the reason list is required, but an empty list still
    /// passes Required.
    /// </summary>
    public class ParametrosRegistroAtendimentoPerdidoModel : DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// Se nulo, a stored usa o SYSDATE 
        /// </summary>
        public DateTime? DataProcessamento { get; set; }

        /// <summary>
        /// Caso o Contato seja vinculado a uma Venda que nao esta no WMS, 
        /// O motivo de perda eh obrigado a ser manual
        /// </summary>
        [Required]
        public List<MotivoVendaPerdidaModel> MotivosPerda { get; set; }
    }


    /// <summary>
    /// Bulk variant: a list of contacts and a flag choosing whether WMS is checked.
    /// </summary>
    public class ParametrosRegistroAtendimentosPerdidosModel : ParametrosRegistroAtendimentoPerdidoModel
    {
        [Required]
        public List<long> Contato { get; set; }

        public bool ValidaWms { get; set; }
    }

    /// <summary>
    /// Extends the bulk request across several companies and dealers.
    /// </summary>
    public class ParametrosRegistroAtendimentosPerdidosMultiRevendaModel : ParametrosRegistroAtendimentosPerdidosModel
    {
        public List<int> Empresas { get; set; }

        public List<int> Revendas { get; set; }
    }

    /// <summary>
    /// Per-contact outcome; MotivoNaoExclusao explains why a contact was not removed.
    /// </summary>
    public class StatusContatosPerdidosModel
    {
        public long Contato { get; set; }

        public bool ContatoRemovido { get; set; }

        public string MotivoNaoExclusao { get; set; }
    }
}
