using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Gerencial
{
    /// <summary>
    /// Key-only record for a cost-target breakdown by origin.
    /// </summary>
    public class GerMetaCustoDepOriBaseModel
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
    /// Share of a departmental cost target assigned to one origin, linked to its parent through
    /// IdGerMetaCustoDep. The column name PECENTUAL_META is spelled as in the database.
    /// </summary>
    public class GerMetaCustoDepOriModel : GerMetaCustoDepOriBaseModel
    {
        #region Extradimensionadas

        /// <summary>
        /// ID_GER_META_CUSTO_DEP;OK
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID_GER_META_CUSTO_DEP")]
        public long IdGerMetaCustoDep { get; set; }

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
        /// ORIGEM;OK
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORIGEM")]
        public int Origem { get; set; }

        /// <summary>
        /// PECENTUAL_META;OK
        /// </summary>
        [Required]
        [Column("PECENTUAL_META")]
        public double PecentualMeta { get; set; }

        #endregion
    }

    #region Update

    /// <summary>
    /// Update record that pairs the new values with the Id the row had before the edit.
    /// </summary>
    public class GerMetaCustoDepOriUpdateModel : GerMetaCustoDepOriModel
    {
        public long OriginalId { get; set; }

        /// <summary>
        /// Copies every field from registroBase and only the old key from registroOriginal. Neither
        /// argument may be null.
        /// </summary>
        public GerMetaCustoDepOriUpdateModel(GerMetaCustoDepOriModel registroBase, GerMetaCustoDepOriBaseModel registroOriginal)
        {
            // Old key, kept so the row can be located even if Id itself changes.
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            IdGerMetaCustoDep = registroBase.IdGerMetaCustoDep;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Origem = registroBase.Origem;
            PecentualMeta = registroBase.PecentualMeta;
        }
    }

    /// <summary>
    /// Esta classe representa a estrutura para update sem ser o mapeamento da entidade do banco de dados
    /// </summary>
    public class GerMetaCustoDepOriEstruturaUpdateModel
    {
        /// <summary>
        /// Armazena os novos dados que foram alterados no registro
        /// </summary>
        public GerMetaCustoDepOriModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Armazena os dados que serão utilizados como identificadores do registro que será alterado
        /// </summary>
        public GerMetaCustoDepOriBaseModel IdentificadorRegistro { get; set; }
    }

    #endregion

    #region Request e Filtros

    /// <summary>
    /// Filtros para consulta
    /// </summary>
    public class GerMetaCustoDepOriRequest
    {
        /// <summary>
        /// para pesquisar pela empresa
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// para pesquisar pela revenda
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// para pesquisar pelo gercenia meta custo
        /// </summary>
        public long? IdGerMetaCustoDep { get; set; }
        /// <summary>
        /// para pesquisar pela origem
        /// </summary>
        public int? Origem { get; set; }
        /// <summary>
        /// para pesquisar pelo percentual da meta
        /// </summary>
        public double? PecentualMeta { get; set; }
    }

    #endregion

    #region Listagens e relacionamentos

    /// <summary>
    /// Paging filters. The aliases GMCDO and FO must match the listing query.
    /// </summary>
    public class GerMetaCustoDepOriFiltro
    {
        [SQLPaginacaoFiltro("GMCDO.ORIGEM")]
        public int? Origem { get; set; }
        [SQLPaginacaoFiltro("FO.DES_ORIGEM")]
        public string DesOrigem { get; set; }
    }

    /// <summary>
    /// Listing row that adds the origin description from the joined table.
    /// </summary>
    public class GerMetaCustoDepOriResult : GerMetaCustoDepOriModel
    {
        public string DesOrigem { get; set; }
    }
    #endregion 
}
