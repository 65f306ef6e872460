/*
 * Holds every value of an imported invoice for a vehicle receipt, ready to be passed on for
 * saving. It covers dates, the supplier and the note's identification, the referenced note, the
 * freight and insurance ICMS figures, the IPI, ICMS, ICMS ST, PIS and COFINS totals, the origin
 * operation and the list of vehicles on the note. Most amounts are nullable decimals, so an amount
 * that is absent stays null rather than becoming 0.
 */
using MelveLin.DTO;

using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ImportarNotaFiscalRecebimentoVeiculosResult
    {
        // [NfeGetNFe.usp] Consulta todos os campos do Objeto para enviar para SP de Salvar
        public DateTime DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public DateTime? DataCompra { get; set; }
        public DateTime? DataDocumento { get; set; }
        public decimal? ValOpcionaisEd { get; set; }
        public int SvVendedor { get; set; }
        public int? Fornecedor { get; set; }
        public string NomeFornecedor { get; set; }
        public string SerieNotafiscal { get; set; }
        /// <summary>
        /// A long?, so a note number beyond int range fits, and a missing number stays null.
        /// </summary>
        public long? NotaFiscal { get; set; }
        public int ViaTransporte { get; set; }
        public int? Modalidade { get; set; }
        /// <summary>
        /// RefNumero, RefSerie, RefContador and RefTransacao together identify the referenced note.
        /// </summary>
        public long? RefNumero { get; set; }
        public string RefSerie { get; set; }
        public int? RefContador { get; set; }
        public string RefTransacao { get; set; }
        public string ChaveAcesso { get; set; }
        public int? Departamento { get; set; }
        public decimal? ValorBonificacao { get; set; }
        public decimal? EncFinanceiros { get; set; }
        public decimal? BaseIcmsFsee { get; set; }
        public decimal? ValIcmFreteSeguro { get; set; }
        public decimal? ValIsentoFsee { get; set; }
        public decimal? ValOutrosFsee { get; set; }
        public decimal? DiferIcmsReduzFsee { get; set; }
        /// <summary>
        /// Kept next to ValICMSDesonerado and MotivoICMSDesonerado. As a bool it reads false when
        /// unset.
        /// </summary>
        public bool DescontarValorICMSDesoneradoNota { get; set; }
        public decimal? ValCompra { get; set; }
        public decimal? ValorDesconto { get; set; }
        public decimal? ValorFrete { get; set; }
        public decimal? ValorSeguro { get; set; }
        public decimal? ValICMSDesonerado { get; set; }
        public int? MotivoICMSDesonerado { get; set; }
        public decimal? BaseIpi { get; set; }
        public decimal? ValorIpi { get; set; }
        public decimal? PercIcms { get; set; }
        public decimal? BaseIcms { get; set; }
        public decimal? ValorIcms { get; set; }
        public decimal? BaseIcmsRetido { get; set; }
        public decimal? ValorIcmsRetido { get; set; }
        public decimal? BaseIcmsRetidoARecolher { get; set; }
        public decimal? ValorIcmsRetidoARecolher { get; set; }
        public decimal? BCOperProp { get; set; }  // "Base do calculo da operação própria para ST" no "[dbo].[usp_MelveLin_GetNfeTotalSituacao] COLUNA [BCoperprop]
        public decimal? BasePis { get; set; }
        public decimal? ValorPis { get; set; }
        public decimal? BaseCofins { get; set; }
        public decimal? ValorCofins { get; set; }
        /// <summary>
        /// SomarPisCofins is a bool, while SomaPisCofins further down is a char?. Both are carried,
        /// and only the char version can hold null.
        /// </summary>
        public bool SomarPisCofins { get; set; }
        public decimal? BasePisCofinsRed { get; set; }
        public decimal? PercPis { get; set; }
        public decimal? PercCofins { get; set; }
        public decimal? ValIcmsDiferido { get; set; }
        public decimal? ValBaseIcms { get; set; }
        public int? FatOperacaoOrigem { get; set; }
        /// <summary>
        /// EmpresaOrigem and RevendaOrigem read 0 when unset, while FatOperacaoOrigem stays null.
        /// </summary>
        public int EmpresaOrigem { get; set; }
        public int RevendaOrigem { get; set; }
        public char? SomaPisCofins { get; set; }
        public DateTime DtaEntrada { get; set; }
        public bool UtilizouImportacao { get; set; }
        public long? ContatoCancelIndevida { get; set; } // NF REFERENCIADA E CANCELADA               = checkbxReferenciaNotaCancelada.Checked;
        public long? ContatoNFCancel { get; set; } // NotaFiscal
        public char? RefereOutraNota { get; set; }
        public int? UsuarioImportacao { get; set; } // [dbo].[usp_MelveLin_UpdValoresLivroFiscalCalcPisCofins] usuarioDevolveReferencia
        public decimal? BasePìsUsado { get; set; } // [dbo].[usp_MelveLin_UpdValoresLivroFiscalCalcPisCofins] basePisSTUsado
        public decimal? BaseCofinsUsado { get; set; } // [dbo].[usp_MelveLin_UpdValoresLivroFiscalCalcPisCofins] baseCOFINSSTUsado

        /// <summary>
        /// This property has no initializer, so it is null until a list is assigned.
        /// </summary>
        public List<VeiculosNota> VeiculosNota { get; set; }
    }
}
