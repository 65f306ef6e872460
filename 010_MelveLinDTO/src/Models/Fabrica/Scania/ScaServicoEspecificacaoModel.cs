/*
 * Models records keyed by the pair Empresa and Servico. The base holds that pair,
 * ScaServicoEspecificacaoModel adds Marca and GrupoItem, and two sibling shapes extend it: the Id
 * model with integer ids and the Cod model with string codes of at most 3 characters. The update
 * model derives from the Id model and keeps the old pair beside the new values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaServicoEspecificacaoBaseModel
{
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("SERVICO")]
        public int Servico { get; set; }
}

public class ScaServicoEspecificacaoModel : ScaServicoEspecificacaoBaseModel
{
        [MaxLength(4)]
        [Column("MARCA")]
        public string? Marca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("GRUPO_ITEM")]
        public int? GrupoItem { get; set; }
}

/// <summary>
/// Integer-id form; IdGrupoAplicacao is held to 0..99 only when it is not null, because Range
/// treats null as valid.
/// </summary>
public class ScaServicoEspecificacaoIdModel : ScaServicoEspecificacaoModel
{
        [Column("ID_SKILLCODE_FABRICA")]
        public int? IdSkillcodeFabrica { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("ID_SKILLCODE_LOCAL")]
        public int? IdSkillcodeLocal { get; set; }
        /////////////////////////////////////////////////////////////////
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_GRUPO_APLICACAO")]
        public int? IdGrupoAplicacao { get; set; }
}

/// <summary>
/// Code form of the same three references, each a string capped at 3 characters; it shares no
/// members with the Id form beyond their common base.
/// </summary>
public class ScaServicoEspecificacaoCodModel : ScaServicoEspecificacaoModel
{
        [MaxLength(3)]
        [Column("COD_SKILLCODE_FABRICA")]
        public string? CodSkillcodeFabrica { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(3)]
        [Column("COD_SKILLCODE_LOCAL")]
        public string? CodSkillcodeLocal { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(3)]
        [Column("COD_GRUPO_APLICACAO")]
        public string? CodGrupoAplicacao { get; set; }
}

// UPDATE -----------------------------------------------

public class ScaServicoEspecificacaoUpdateModel : ScaServicoEspecificacaoIdModel
{
    /// <summary>
    /// Old composite key; since both Empresa and Servico can change, the update carries four key
    /// values in all.
    /// </summary>
    public int OriginalEmpresa { get; set; }
    public int OriginalServico { get; set; }

    /// <summary>
    /// Copies the pair from registroOriginal into the Original properties and every Id-model
    /// property from registroBase. Example: original (1, 500) and new data (1, 501) give
    /// OriginalEmpresa 1, OriginalServico 500, Empresa 1 and Servico 501. Null for either argument
    /// throws.
    /// </summary>
    public ScaServicoEspecificacaoUpdateModel(
            ScaServicoEspecificacaoIdModel registroBase,
            ScaServicoEspecificacaoBaseModel registroOriginal
        )
    {
          OriginalEmpresa = registroOriginal.Empresa;
          Empresa = registroBase.Empresa;
          OriginalServico = registroOriginal.Servico;
          Servico = registroBase.Servico;
          IdSkillcodeFabrica = registroBase.IdSkillcodeFabrica;
          IdSkillcodeLocal = registroBase.IdSkillcodeLocal;
          Marca = registroBase.Marca;
          GrupoItem = registroBase.GrupoItem;
          IdGrupoAplicacao = registroBase.IdGrupoAplicacao;
    }
}

public class ScaServicoEspecificacaoEstruturaUpdateModel
{
    /// <summary>
    /// New values arrive in the code form with string codes, while IdentificadorRegistro holds only
    /// the Empresa and Servico pair.
    /// </summary>
    public ScaServicoEspecificacaoCodModel? NovosDadosRegistro { get; set; }
    public ScaServicoEspecificacaoBaseModel? IdentificadorRegistro { get; set; }
}
