/*
 * Shapes for a record keyed by CodKpiFab. A base type carries only the key. The full type adds
 * nullable CodEtapa and CodKpi, four text fields of up to 200 characters, and an Inativo char. The
 * update type keeps the previous key next to the new values. The Estrutura type pairs a full
 * record with a key record, which are the two inputs the update constructor needs.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RennotiaKpiFabricaBaseModel
    {
        #region * Construtores *

        public RennotiaKpiFabricaBaseModel()
        {
        }

        #endregion

        #region * Propriedades *

        /// <summary>
        /// Bounded to 0 through 99999 by Range; 100000 fails. Being an int, the key reads 0 when
        /// omitted and still passes Required.
        /// </summary>
        [Column("COD_KPI_FAB")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodKpiFab { get; set; }

        #endregion
    }

    public class RennotiaKpiFabricaModel : RennotiaKpiFabricaBaseModel
    {
        #region * Propriedades *

        [Column("COD_ETAPA")]
        public int? CodEtapa { get; set; }

        [Column("PROBLEMA")]
        [MaxLength(200)]
        public string Problema { get; set; }

        [Column("SOLUCAO")]
        [MaxLength(200)]
        public string Solucao { get; set; }

        [Column("COMO")]
        [MaxLength(200)]
        public string Como { get; set; }

        [Column("RESPONSAVEL")]
        [MaxLength(200)]
        public string Responsavel { get; set; }

        [Column("COD_KPI")]
        public int? CodKpi { get; set; }

        /// <summary>
        /// A nullable char, so an unset value is null rather than '\0'.
        /// </summary>
        [Column("INATIVO")]
        public char? Inativo { get; set; }

        #endregion
    }

    public class RennotiaKpiFabricaUpdateModel : RennotiaKpiFabricaModel
    {
        #region * Propriedades *
        public int OriginalCodKpiFab { get; set; }
        #endregion
        #region * Construtores *
        /// <summary>
        /// Every property of the full type is copied from registroBase. Only OriginalCodKpiFab
        /// comes from registroOriginal, so renaming key 10 to 12 yields OriginalCodKpiFab 10 and
        /// CodKpiFab 12. A null argument throws NullReferenceException.
        /// </summary>
        public RennotiaKpiFabricaUpdateModel(RennotiaKpiFabricaModel registroBase, RennotiaKpiFabricaBaseModel registroOriginal)
        {
            OriginalCodKpiFab = registroOriginal.CodKpiFab;
            CodKpiFab = registroBase.CodKpiFab;
            CodEtapa = registroBase.CodEtapa;
            Problema = registroBase.Problema;
            Solucao = registroBase.Solucao;
            Como = registroBase.Como;
            Responsavel = registroBase.Responsavel;
            CodKpi = registroBase.CodKpi;
            Inativo = registroBase.Inativo;
        }
        #endregion
    }

    public class RennotiaKpiFabricaEstruturaUpdateModel
    {
        public RennotiaKpiFabricaModel NovosDadosRegistro { get; set; }
        public RennotiaKpiFabricaBaseModel IdentificadorRegistro { get; set; }
    }
}
