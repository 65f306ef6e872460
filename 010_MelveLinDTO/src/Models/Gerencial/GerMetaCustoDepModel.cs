using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Gerencial
{
    /// <summary>
    /// Key-only record used to identify a departmental cost target in updates. It holds up to 12
    /// digits, so it is a long.
    /// </summary>
    public class GerMetaCustoDepBaseModel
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
    /// Departmental cost target per month. AnoMes is stored as a yyyyMM integer, so the six-digit
    /// Range applies to it.
    /// </summary>
    public class GerMetaCustoDepModel : GerMetaCustoDepBaseModel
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
        /// DEPARTAMENTO;OK
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

        /// <summary>
        /// ANO_MES;OK
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ANO_MES")]
        public int AnoMes { get; set; }

        /// <summary>
        /// CALCULO_SOBRE;OK
        /// </summary>
        [Required]
        [Column("CALCULO_SOBRE")]
        public char CalculoSobre { get; set; }

        #endregion

        #region construtores

        /// <summary>
        /// Parameterless constructor, needed by the derived update model and by mappers.
        /// </summary>
        public GerMetaCustoDepModel() { }

        /// <summary>
        /// Construtor Recebendo o request 
        /// </summary>
        /// <param name="dados"></param>
        public GerMetaCustoDepModel(GerMetaCustoDepModelRequest dados)
        {

            Id = dados.Id;
            Empresa = dados.Empresa;
            Revenda = dados.Revenda;
            Departamento = dados.Departamento;            
            // Formats the date as yyyyMM and parses it back to an int. For example, 15 March 2024
            // becomes "202403" and then 202403.
            AnoMes = dados.AnoMes.ToString("yyyyMM").ToInt();
            CalculoSobre = dados.CalculoSobre;
        }

        #endregion
    }

    #region Update

    /// <summary>
    /// Update record that pairs the new values with the Id the row had before the edit.
    /// </summary>
    public class GerMetaCustoDepUpdateModel : GerMetaCustoDepModel
    {
        public long OriginalId { get; set; }

        /// <summary>
        /// Takes the request form, not the model, so AnoMes is converted here the same way as in
        /// the request constructor.
        /// </summary>
        public GerMetaCustoDepUpdateModel(GerMetaCustoDepModelRequest registroBase, GerMetaCustoDepBaseModel registroOriginal)
        {
            // Both arguments are dereferenced directly, so neither may be null.
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Departamento = registroBase.Departamento;
            // Uses the same yyyyMM conversion as the other constructor. For example, 1 December
            // 2023 becomes 202312.
            AnoMes = registroBase.AnoMes.ToString("yyyyMM").ToInt();
            CalculoSobre = registroBase.CalculoSobre;
        }
    }

    /// <summary>
    /// Esta classe representa a estrutura para update sem ser o mapeamento da entidade do banco de dados
    /// </summary>
    public class GerMetaCustoDepEstruturaUpdateModel
    {
        /// <summary>
        /// Armazena os novos dados que foram alterados no registro
        /// </summary>
        public GerMetaCustoDepModelRequest NovosDadosRegistro { get; set; }

        /// <summary>
        /// Armazena os dados que serão utilizados como identificadores do registro que será alterado
        /// </summary>
        public GerMetaCustoDepBaseModel IdentificadorRegistro { get; set; }
    }

    #endregion

    #region Request e Filtros

    /// <summary>
    /// Filtros para consulta
    /// </summary>
    public class GerMetaCustoDepRequest
    {
        /// <summary>
        /// codigo da empresa que estao sendo filtrados os registros
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// codigo da revenda que estao sendo filtrados os registros
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// codigo do departamento
        /// </summary>
        public int? Departamento { get; set; }

        /// <summary>
        /// Optional month-range bounds. A null on either side leaves that end of the range open.
        /// </summary>
        public DateTime? AnoMesIni { get; set; }
        public DateTime? AnoMesFim { get; set; }

        /// <summary>
        /// Optional calculation basis. A null value means the filter is not applied.
        /// </summary>
        public char? CalculoSobre { get; set; }
    }

    /// <summary>
    /// Request para a duplicacao dos registros
    /// </summary>
    public class DuplicarGerMetaCustoDepRequest
    {
        /// <summary>
        /// id do registro a ser duplicado
        /// </summary>
        [Required]
        public long Id { get; set; }

        /// <summary>
        /// referente ao ano mes da nova meta
        /// </summary>
        [Required]
        public DateTime AnoMes { get; set; }
    }

    #endregion

    #region Listagens e relacionamentos

    /// <summary>
    /// Paging filters. Each attribute names the qualified column the pager filters on, so the
    /// aliases GMCD and GD must match the query's table aliases.
    /// </summary>
    public class GerMetaCustoDepFiltro
    {
        [SQLPaginacaoFiltro("GMCD.DEPARTAMENTO")]
        public int? Departamento { get; set; }

        [SQLPaginacaoFiltro("GD.NOME")]
        public string NomeDepartamento { get; set; }

        /// <summary>
        /// Compared against the stored yyyyMM integer, so filters must send values such as 202403
        /// rather than dates.
        /// </summary>
        [SQLPaginacaoFiltro("GMCD.ANO_MES")]
        public int? AnoMes { get; set; }

        [SQLPaginacaoFiltro("GMCD.CALCULO_SOBRE")]
        public string CalculoSobre { get; set; }
    }

    /// <summary>
    /// Listing row that adds the department name and a total percentage computed by the query.
    /// </summary>
    public class GerMetaCustoDepResult : GerMetaCustoDepModel
    {
        public string NomeDepartamento { get; set; }
        public double PercentualTotal { get; set; }
    }

    /// <summary>
    /// Request para a camada de Negocio do Ger Meta Custo
    /// Tem os valores esparados na entrada do metodo
    /// </summary>
    public class GerMetaCustoDepModelRequest : GerMetaCustoDepBaseModel
    {
        /// <summary>
        /// EMPRESA;OK
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// REVENDA;OK
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// DEPARTAMENTO;OK
        /// </summary>
        public int Departamento { get; set; }

        /// <summary>
        /// ANO_MES;OK
        /// </summary>
        public DateTime AnoMes { get; set; }

        /// <summary>
        /// CALCULO_SOBRE;OK
        /// </summary>
        public char CalculoSobre { get; set; }
    }
    #endregion 
}
