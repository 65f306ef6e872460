using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.DTO.Models.Oficina;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// NumeroSgSelecionadas holds the chosen claim numbers packed in one string.
    /// </summary>
    public class ConsultaRemessaPecasDefeituosasModel
    {
        public string NumeroSgSelecionadas { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

   

    /// <summary>
    /// This extends the defective-part request with the stock and tax fields needed to issue a
    /// return invoice. MaxLength and Column follow the database column sizes.
    /// </summary>
    public class RetornaPecasDefeituosasSGModel : OfiPecaDefeituosaRequest
    {
        [Required]
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO_S")]
        public int CodigoTributacaoS { get; set; }

        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        [Required]
        [MaxLength(2)]
        [Column("UNIDADE_MEDIDA")]
        public string UnidadeMedida { get; set; }

        [MaxLength(15)]
        [Column("COD_EAN_GTIN")]
        public string CodEanGtin { get; set; }

        [MaxLength(15)]
        [Column("COD_EAN_TRIB_GTIN")]
        public string CodEanTribGtin { get; set; }

        public int Departamento { get; set; }
    }

    /// <summary>
    /// Parts for regular returns and for early returns are kept in separate lists, because the
    /// invoice is generated per Situacao.
    /// </summary>
    public class RetornaPecasDefeituosasSGResult 
    {
        public List<RetornaPecasDefeituosasSGModel> PecasDefeituosas { get; set; }

        public List<RetornaPecasDefeituosasSGModel> PecasDefeituosasRemessaAntecipada { get; set; }
    }


    /// <summary>
    /// CLASSE QUE COMPOE O RETORNO DA PROC GET ORI ESP RENNOTIA_VALIDA_GERAR_NF_PECAS_DEFEITUOSAS
    /// 
    /// Empresa
    /// Revenda
    /// Situacao : Remessa Antecipada ou Remessa regular
    /// </summary>
    public class ValidaGeraNotaFiscalRemessaPecaDefeituosaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Situacao { get; set; }
        
    }


    public class InicializaModalGeracaoNotaFiscalPecasDefeituosas
    {
        public int? Cliente { get; set; }
        public DateTime DataCertificado { get; set; }
    }

    /// <summary>
    /// CLASSE QUE COMPOE OS PARAMETROS DE ENTRADA DA PROC GET ORI ESP RENNOTIA_GERA_NOTA_FISCAL_REMESSA_PECAS_DEFEITUOSAS
    /// 
    /// Empresa
    /// Revenda
    /// Cliente
    /// DataCertificado
    /// CondicaoPagamento
    /// InfoPecas : Model que retorna o item da SG amarrado a Mão de Obra, referencia, descrição
    /// DepartamentoSelecionado  : Departamento Selecionado
    /// AbriuModalInfoAdicional : Flag para verificar se o usuario abriu a modal de info adicional na geração da NF
    /// </summary>
    public class GeraNotaFiscalRemessaPecaDefeituosaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
        public DateTime DataCertificado { get; set; }
        public int CondicaoPagamento { get; set; }
        public RetornaPecasDefeituosasSGResult InfoPecas { get; set; }
        public int DepartamentoSelecionado { get; set; }
        public bool AbriuModalInfoAdicional { get; set; }
        public int? Situacao { get; set; }
    }

   

    /// <summary>
    /// These are the fiscal codes resolved for the return invoice.
    /// </summary>
    public class InformacoesFiscaisModel
    {
        public string TipoTransacao { get; set; }
        public int CodOperacaoFiscal { get; set; }
        public int CodTributacao { get; set; }
        public int FatOperacao { get; set; }
        public int CondicaoPagamento { get; set; }
    }
}
