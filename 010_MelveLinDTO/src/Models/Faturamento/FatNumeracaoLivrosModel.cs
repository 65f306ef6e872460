/*
 * Maps one row of book-numbering settings, keyed by Empresa and Revenda, to the database columns
 * named in the [Column] attributes. Most books come as a number followed by a Folha* companion,
 * and several also add a Dta* date. Seven of those dates match the seven properties of
 * ConsultaDtaLivroDiario by name, apart from letter case. Every field except the two keys and the
 * ISSQN pair is nullable, so null stands for not set. FatNumeracaoLivrosModelResponse carries an
 * instance of this class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatNumeracaoLivrosModel
    {
        
        /// <summary>
        /// Empresa and Revenda are the required key. Because they are non-nullable Int32, a value
        /// left out binds as 0, and [Required] still accepts it.
        /// </summary>
        [Required(ErrorMessage = "Favor informar a empresa.")]
        [Column("EMPRESA")]
        public Int32 Empresa { get; set; }
        
        [Required(ErrorMessage = "Favor informar a revenda.")]
        [Column("REVENDA")]
        public Int32 Revenda { get; set; }
        
        /// <summary>
        /// From here on, each book number is followed by its Folha* column. Both are nullable and
        /// are set independently, for example RegistroEntradas 5 with FolhaRegEntrada null.
        /// </summary>
        [Column("REGISTRO_ENTRADAS")]
        public Int32? RegistroEntradas { get; set; }
        
        [Column("FOLHA_REGENTRADA")]
        public Int32? FolhaRegEntrada { get; set; }
        
        [Column("REGISTRO_SAIDAS")]
        public Int32? RegistroSaidas { get; set; }
        
        [Column("FOLHA_REGSAIDA")]
        public Int32? FolhaRegSaida { get; set; }
        
        [Column("REGISTRO_INVENTARIO")]
        public Int32? RegistroInventario { get; set; }
        
        [Column("FOLHA_REGINVENTARIO")]
        public Int32? FolhaRegInventario { get; set; }
        
        /// <summary>
        /// Unlike the other books, the ISSQN number and sheet are required non-nullable Int32
        /// values, so they are never null and default to 0.
        /// </summary>
        [Required(ErrorMessage = "Favor informar o número do registro ISSQN.")]
        [Column("REGISTRO_ISSQN")]
        public Int32 RegistroISSQN { get; set; }
        
        [Required(ErrorMessage = "Favor informar o número da folha ISSQN.")]
        [Column("FOLHA_ISSQN")]
        public Int32 FolhaISSQN { get; set; }
        
        [Column("CODIGO_EMITENTE")]
        public Int32? CodigoEmitente { get; set; }
        
        [Column("FOLHA_CODEMITENTE")]
        public Int32? FolhaCodEmitente { get; set; }
        
        [Column("DIARIO_CONTAS_RECEBER")]
        public Int32? DiarioContasReceber { get; set; }
        
        [Column("FOLHA_CTARECEBER")]
        public Int32? FolhaCtaReceber { get; set; }
        
        /// <summary>
        /// The Dta* columns are DateTime?, so a book can carry a number and a sheet without a date.
        /// </summary>
        [Column("DTADIARIO_CONTAS_RECEBER")]
        public DateTime? DtaDiarioContasReceber { get; set; }
        
        [Column("DIARIO_CONTAS_PAGAR")]
        public Int32? DiarioContasPagar { get; set; }
        
        [Column("FOLHA_CTAPAGAR")]
        public Int32? FolhaCtaPagar { get; set; }
        
        [Column("DTADIARIO_CONTAS_PAGAR")]
        public DateTime? DtaDiarioContasPagar { get; set; }

        [Column("DIARIO_CHEQUE_PRE")]
        public Int32? DiarioChequePre { get; set; }

        [Column("FOLHA_DIARIO_CHEQUE")]
        public Int32? FolhaDiarioCheque { get; set; }

        [Column("DTADIARIO_CHEQUE_PRE")]
        public DateTime? DtaDiarioChequePre { get; set; }
        
        /// <summary>
        /// The property name is plural while its column is REGISTRO_SERVICOS_PRESTADOS. The
        /// attribute string, not the property name, decides the column.
        /// </summary>
        [Column("REGISTRO_SERVICOS_PRESTADOS")]
        public Int32? RegistrosServicosPrestados { get; set; }

        [Column("FOLHA_REGSERVICOS")]
        public Int32? FolhaRegServicos { get; set; }
        
        [Column("REGISTRO_APURACAO_ICMS")]
        public Int32? RegistroApuracaoICMS { get; set; }

        /// <summary>
        /// This column name ends in ICM while the number column above ends in ICMS. Keep both
        /// strings exact when renaming the properties.
        /// </summary>
        [Column("FOLHA_REGAPURACAO_ICM")]
        public Int32? FolhaRegApuracaoICM { get; set; }
        
        [Column("REGISTRO_ENTSAI_VEICULOS")]
        public Int32? RegistroEntSaiVeiculos { get; set; }

        [Column("FOLHA_REGVEICULOS")]
        public Int32? FolhaRegVeiculos { get; set; }
        
        [Column("MAPA_APURACAO_ISSQN")]
        public Int32? MapaApuracaoISSQN { get; set; }

        [Column("FOLHA_MAPA_ISS")]
        public Int32? FolhaMapaISS { get; set; }
        
        /// <summary>
        /// MAPA_RESUMO_ECF has no Folha* companion, unlike the books around it.
        /// </summary>
        [Column("MAPA_RESUMO_ECF")]
        public Int32? MapaResumoECF { get; set; }
        
        [Column("LIVRO_DIARIO")]
        public Int32? LivroDiario { get; set; }

        [Column("FOLHA_LIVDIARIO")]
        public Int32? FolhaLivDiario { get; set; }
        
        [Column("DTA_LIVRO_DIARIO")]
        public DateTime? DtaLivroDiario { get; set; }
        
        [Column("BALANCO_PATRIMONIAL")]
        public Int32? BalancoPatrimonial { get; set; }

        [Column("FOLHA_BALPATRIMONIAL")]
        public Int32? FolhaBalPatrimonial { get; set; }

        [Column("BALANCETE_CTB")]
        public Int32? BalanceteCtb { get; set; }

        [Column("FOLHA_BALANCETECTB")]
        public Int32? FolhaBalanceteCtb { get; set; }

        /// <summary>
        /// LivroRegDup/PagRegDup and the RegistroDuplicatas/FolhaRegDuplicata pair at the end map
        /// to different columns. Setting one pair leaves the other untouched.
        /// </summary>
        [Column("LIVRO_REG_DUP")]
        public Int32? LivroRegDup { get; set; }

        [Column("PAG_REG_DUP")]
        public Int32? PagRegDup { get; set; }
        
        [Column("REGISTRO_APURACAO_IPI")]
        public Int32? RegistroApuracaoIPI { get; set; }

        [Column("FOLHA_REGAPURACAO_IPI")]
        public Int32? FolhaRegApuracaoIPI { get; set; }

        /// <summary>
        /// This is a DateTime? rather than a counter, and nothing here limits its day or time part.
        /// </summary>
        [Column("ANOMES_APURACAO_RESULTADO")]
        public DateTime? ANomesApuracaoResultado { get; set; }
        
        [Column("DIARIO_ADIANTAMENTO")]
        public Int32? DiarioAdiantamento { get; set; }

        [Column("FOLHA_DIARIO_ADIANTAMENTO")]
        public Int32? FolhaDiarioAdiantamento { get; set; }

        [Column("DTADIARIO_ADIANTAMENTO")]
        public DateTime? DtaDiarioAdiantamento { get; set; }

        [Column("DIARIO_CARTAO")]
        public Int32? DiarioCartao { get; set; }

        [Column("FOLHA_DIARIO_CARTAO")]
        public Int32? FolhaDiarioCartao { get; set; }

        [Column("DTADIARIO_CARTAO")]
        public DateTime? DtaDiarioCartao { get; set; }

        /// <summary>
        /// The three LMP parts repeat the number, Folha* and date pattern, with the suffixes P1, P2
        /// and P3.
        /// </summary>
        [Column("LIVRO_LMP_P1")]
        public Int32? LivroLmpP1 { get; set; }

        [Column("FOLHA_LMP_P1")]
        public Int32? FolhaLmpP1 { get; set; }

        [Column("DTALIVRO_LMP_P1")]
        public DateTime? DtaLivroLmpP1 { get; set; }

        [Column("LIVRO_LMP_P2")]
        public Int32? LivroLmpP2 { get; set; }

        [Column("FOLHA_LMP_P2")]
        public Int32? FolhaLmpP2 { get; set; }

        [Column("DTALIVRO_LMP_P2")]
        public DateTime? DtaLivroLmpP2 { get; set; }

        [Column("LIVRO_LMP_P3")]
        public Int32? LivroLmpP3 { get; set; }

        [Column("FOLHA_LMP_P3")]
        public Int32? FolhaLmpP3 { get; set; }

        [Column("DTALIVRO_LMP_P3")]
        public DateTime? DtaLivroLmpP3 { get; set; }

        [Column("LIVRO_FLUXO_CAIXA")]
        public Int32? LivroFluxoCaixa { get; set; }

        [Column("FOLHA_FLUXO_CAIXA")]
        public Int32? FolhaFluxoCaixa { get; set; }

        /// <summary>
        /// DtaNotaDespesa is a date with no number or Folha* column of its own.
        /// </summary>
        [Column("DTA_NOTADESPESA")]
        public DateTime? DtaNotaDespesa { get; set; }
        
        [Column("REGINVENTARIO_CMC")]
        public Int32? RegInventarioCmc { get; set; }

        [Column("FOLHA_INVENTARIO_CMC")]
        public Int32? FolhaInventarioCmc { get; set; }

        /// <summary>
        /// Here the Folha* property is declared before its number property.
        /// </summary>
        [Column("FOLHA_REGDUPLICATA")]
        public Int32? FolhaRegDuplicata { get; set; }

        [Column("REGISTRO_DUPLICATAS")]
        public Int32? RegistroDuplicatas { get; set; }
    }
}
