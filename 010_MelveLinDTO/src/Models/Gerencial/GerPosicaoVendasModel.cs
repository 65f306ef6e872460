using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Gerencial
{
    /// <summary>
    /// Key-only record for a monthly sales-position target.
    /// </summary>
    public class GerPosicaoVendasBaseModel
    {
        #region Identificadores

        /// <summary>
        /// ID;OK
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID")]
        public long Id { get; set; }

        #endregion
    }

    /// <summary>
    /// Monthly sales-position target. AnoMes is a yyyyMM integer. ValMeta is marked Required but is
    /// nullable, so only a null value fails validation.
    /// </summary>
    public class GerPosicaoVendasModel : GerPosicaoVendasBaseModel
    {
        #region Extradimensionadas

        /// <summary>
        /// EMPRESA;OK
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// REVENDA;OK
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// ANO_MES;OK
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ANO_MES")]
        public int AnoMes { get; set; }

        /// <summary>
        /// VAL_META;OK
        /// </summary>
        [Required]
        [Column("VAL_META")]
        public decimal? ValMeta { get; set; }

        /// <summary>
        /// PECENTUAL_PECAS;OK
        /// </summary>
        [Column("PECENTUAL_PECAS")]
        public double? PercentualPecas { get; set; }

        /// <summary>
        /// PECENTUAL_SERVICOS;OK
        /// </summary>
        [Column("PECENTUAL_SERVICOS")]
        public double? PercentualServicos { get; set; }

        /// <summary>
        /// QTD_MECANICOS;OK
        /// </summary>
        [Column("QTD_MECANICOS")]
        public int? QtdMecanicos { get; set; }

        /// <summary>
        /// VAL_META_MECANICOS;OK
        /// </summary>
        [Column("VAL_META_MECANICOS")]
        public decimal? ValMetaMecanicos { get; set; }

        /// <summary>
        /// QTD_VENDEDORES;OK
        /// </summary>
        [Column("QTD_VENDEDORES")]
        public int? QtdVendedores { get; set; }

        /// <summary>
        /// VAL_META_VENDEDORES;OK
        /// </summary>
        [Column("VAL_META_VENDEDORES")]
        public decimal? ValMetaVendedores { get; set; }

        /// <summary>
        /// QTD_VEICULOS;OK
        /// </summary>
        [Column("QTD_VEICULOS")]
        public int? QtdVeiculos { get; set; }

        /// <summary>
        /// QTD_VEICULOS_MKT;OK
        /// </summary>
        [Column("QTD_VEICULOS_MKT")]
        public int? QtdVeiculosMkt { get; set; }

        /// <summary>
        /// PECENTUAL_ROYALTIES;OK
        /// </summary>
        [Column("PECENTUAL_ROYALTIES")]
        public double? PercentualRoyalties { get; set; }

        #endregion
    }

    /// <summary>
    /// Request para a camada de Negocio do Ger Posicao Vendas
    /// Tem os valores esparados na entrada do metodo
    /// </summary>
    public class GerPosicaoVendasModelRequest : GerPosicaoVendasBaseModel
    {
        #region Extradimensionadas

        /// <summary>
        /// EMPRESA;OK
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// REVENDA;OK
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// ANO_MES;OK
        /// </summary>
        public DateTime AnoMes { get; set; }

        /// <summary>
        /// VAL_META;OK
        /// </summary>
        public decimal? ValMeta { get; set; }

        /// <summary>
        /// PECENTUAL_PECAS;OK
        /// </summary>
        public double? PercentualPecas { get; set; }

        /// <summary>
        /// PECENTUAL_SERVICOS;OK
        /// </summary>
        public double? PercentualServicos { get; set; }

        /// <summary>
        /// QTD_MECANICOS;OK
        /// </summary>
        public int? QtdMecanicos { get; set; }

        /// <summary>
        /// VAL_META_MECANICOS;OK
        /// </summary>
        public decimal? ValMetaMecanicos { get; set; }

        /// <summary>
        /// QTD_VENDEDORES;OK
        /// </summary>
        public int? QtdVendedores { get; set; }

        /// <summary>
        /// VAL_META_VENDEDORES;OK
        /// </summary>
        public decimal? ValMetaVendedores { get; set; }

        /// <summary>
        /// QTD_VEICULOS;OK
        /// </summary>
        public int? QtdVeiculos { get; set; }

        /// <summary>
        /// QTD_VEICULOS_MKT;OK
        /// </summary>
        public int? QtdVeiculosMkt { get; set; }

        /// <summary>
        /// PECENTUAL_ROYALTIES;OK
        /// </summary>
        public double? PercentualRoyalties { get; set; }

        #endregion
    }

    /// <summary>
    /// Request to copy a sales position to another month. When ProjetarAno is set, the copy can
    /// span the year.
    /// </summary>
    public class DuplicarPosicaoVendasRequest : ICloneable
    {
        /// <summary>
        /// Id da Posicao venda
        /// </summary>
        [Required]
        public long Id { get; set; }

        /// <summary>
        /// Mês Inicial
        /// </summary>
        [Required]
        public DateTime AnoMes { get; set; }

        /// <summary>
        /// Nullable flag, so an omitted value stays null rather than false.
        /// </summary>
        public bool? ProjetarAno { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow, which is enough here because every field is a value type.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
    #region Update

    /// <summary>
    /// Update record that pairs the new values with the Id the row had before the edit.
    /// </summary>
    public class GerPosicaoVendasUpdateModel : GerPosicaoVendasModel
    {
        public long OriginalId { get; set; }

        //
        // Summary:
        //     Construtor Update. 
        public GerPosicaoVendasUpdateModel(GerPosicaoVendasModel registroBase, GerPosicaoVendasBaseModel registroOriginal)
        {
            // Old key, used to locate the row while Id may change.
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            AnoMes = registroBase.AnoMes;
            ValMeta = registroBase.ValMeta;
            PercentualPecas = registroBase.PercentualPecas;
            PercentualServicos = registroBase.PercentualServicos;
            QtdMecanicos = registroBase.QtdMecanicos;
            ValMetaMecanicos = registroBase.ValMetaMecanicos;
            QtdVendedores = registroBase.QtdVendedores;
            ValMetaVendedores = registroBase.ValMetaVendedores;
            QtdVeiculos = registroBase.QtdVeiculos;
            QtdVeiculosMkt = registroBase.QtdVeiculosMkt;
            PercentualRoyalties = registroBase.PercentualRoyalties;
        }
    }

    /// <summary>
    /// Esta classe representa a estrutura para update sem ser o mapeamento da entidade do banco de dados
    /// </summary>
    public class GerPosicaoVendasEstruturaUpdateModel
    {
        /// <summary>
        /// Armazena os novos dados que foram alterados no registro
        /// </summary>
        public GerPosicaoVendasModelRequest NovosDadosRegistro { get; set; }

        /// <summary>
        /// Armazena os dados que serão utilizados como identificadores do registro que será alterado
        /// </summary>
        public GerPosicaoVendasBaseModel IdentificadorRegistro { get; set; }
    }

    #endregion

    #region Listagens e relacionamentos

    /// <summary>
    /// Paging filter on the yyyyMM month. The alias gpv must match the query. Because AnoMes is a
    /// non-nullable int, it is never absent and defaults to 0.
    /// </summary>
    public class GerPosicaoVendasFiltroModel
    {
        [SQLPaginacaoFiltro("gpv.ANO_MES")]
        public int AnoMes { get; set; }
    }

    /// <summary>
    /// Paged listing filter. Empresa and Revenda are required, while the value fields and the
    /// AnoMesIni and AnoMesFinal bounds are optional.
    /// </summary>
    public class GerPosicaoVendasRequestPaginadoModel
    {
        /// <summary>
        /// Cod Empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Empresa Revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// VAL_META;OK
        /// </summary>
        public decimal? ValMeta { get; set; }

        /// <summary>
        /// PECENTUAL_PECAS;OK
        /// </summary>
        public double? PercentualPecas { get; set; }

        /// <summary>
        /// PECENTUAL_SERVICOS;OK
        /// </summary>
        public double? PercentualServicos { get; set; }

        /// <summary>
        /// QTD_MECANICOS;OK
        /// </summary>
        public int? QtdMecanicos { get; set; }

        /// <summary>
        /// VAL_META_MECANICOS;OK
        /// </summary>
        public decimal? ValMetaMecanicos { get; set; }

        /// <summary>
        /// QTD_VENDEDORES;OK
        /// </summary>
        public int? QtdVendedores { get; set; }

        /// <summary>
        /// VAL_META_VENDEDORES;OK
        /// </summary>
        public decimal? ValMetaVendedores { get; set; }

        /// <summary>
        /// QTD_VEICULOS;OK
        /// </summary>
        public int? QtdVeiculos { get; set; }

        /// <summary>
        /// QTD_VEICULOS_MKT;OK
        /// </summary>
        public int? QtdVeiculosMkt { get; set; }

        /// <summary>
        /// PECENTUAL_ROYALTIES;OK
        /// </summary>
        public double? PercentualRoyalties { get; set; }

        /// <summary>
        /// ANO_MES_INI;OK
        /// </summary>
        public DateTime? AnoMesIni { get; set; }

        /// <summary>
        /// ANO_MES_FINAL;OK
        /// </summary>
        public DateTime? AnoMesFinal { get; set; }
    }

    //A classe abaixo vai ser descontinuada, só mantive para compatibilidade ao REACT
    public class GerPosicaoVendasRelatorioModel
    {
    }

    /// <summary>
    /// Holds the branches as a single string.
    /// </summary>
    public class GerPosicaoVendasDadosEmpresaModel
    {
        public string Filiais { get; set; }
    }

    /// <summary>
    /// Company and dealer with a concrete date window, used as one grouped argument.
    /// </summary>
    public class GerPosicaoVendasDataUtil
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataIni { get; set; }
        public DateTime DataFinal { get; set; }
    }

    #endregion
}
