/*
 * Column-mapped, validated records of connection parameters keyed by NisDclEmpresa and
 * NisDclRevenda. NisDclParametroBaseModel holds only those two key columns. NisDclParametroModel
 * adds host, port, credentials, key-file paths and a remote path. NisDclParametroUpdateModel
 * merges a new record with the key of the row it replaces, and NisDclParametroEstruturaUpdateModel
 * carries both inputs, matching that constructor's two arguments. Range and MaxLength limits take
 * effect only when the model is validated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class NisDclParametroBaseModel
    {
        /// <summary>
        /// Range allows 0 to 999999, so 1234567 fails validation with the six-digit message, and
        /// negative values fail as well.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("NIS_DCL_EMPRESA")]
        public int NisDclEmpresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("NIS_DCL_REVENDA")]
        public int NisDclRevenda { get; set; }
    }

    public class NisDclParametroModel : NisDclParametroBaseModel
    {
        [Required]
        [MaxLength(100)]
        [Column("NIS_DCL_HOST")]
        public string NisDclHost { get; set; }

        /// <summary>
        /// Range caps the port at 9999, so a five-digit port such as 10000 fails validation.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("NIS_DCL_PORT")]
        public int NisDclPort { get; set; }

        [Required]
        [MaxLength(50)]
        [Column("NIS_DCL_USERNAME")]
        public string NisDclUsername { get; set; }

        [Required]
        [MaxLength(50)]
        [Column("NIS_DCL_PASSWORD")]
        public string NisDclPassword { get; set; }

        [Required]
        [MaxLength(200)]
        [Column("NIS_DCL_PUBLIC_KEY_PATH")]
        public string NisDclPublicKeyPath { get; set; }

        [Required]
        [MaxLength(200)]
        [Column("NIS_DCL_PRIVATE_KEY_PATH")]
        public string NisDclPrivateKeyPath { get; set; }

        [Required]
        [MaxLength(200)]
        [Column("NIS_DCL_PATH_REMOTE")]
        public string NisDclPathRemote { get; set; }

        /// <summary>
        /// Unlike the fields above, the two DMS fields have no Required attribute, so they may stay
        /// null.
        /// </summary>
        [MaxLength(50)]
        [Column("NIS_DCL_USERNAME_DMS")]
        public string NisDclUsernameDms { get; set; }

        [MaxLength(50)]
        [Column("NIS_DCL_PASSWORD_DMS")]
        public string NisDclPasswordDms { get; set; }
    }

    public class NisDclParametroUpdateModel : NisDclParametroModel
    {
        public int OriginalNisDclEmpresa { get; set; }
        public int OriginalNisDclRevenda { get; set; }
        /// <summary>
        /// Takes the new values from registroBase and the old key from registroOriginal. For
        /// example, original 10/1 with new 10/2 gives OriginalNisDclRevenda 1 and NisDclRevenda 2,
        /// so the row can be found by its old key while its key changes. A null argument throws
        /// NullReferenceException on first access.
        /// </summary>
        public NisDclParametroUpdateModel(NisDclParametroModel registroBase, NisDclParametroBaseModel registroOriginal)
        {

            OriginalNisDclEmpresa = registroOriginal.NisDclEmpresa;
            NisDclEmpresa = registroBase.NisDclEmpresa;
            OriginalNisDclRevenda = registroOriginal.NisDclRevenda;
            NisDclRevenda = registroBase.NisDclRevenda;
            NisDclHost = registroBase.NisDclHost;
            NisDclPort = registroBase.NisDclPort;
            NisDclUsername = registroBase.NisDclUsername;
            NisDclPassword = registroBase.NisDclPassword;
            NisDclPublicKeyPath = registroBase.NisDclPublicKeyPath;
            NisDclPrivateKeyPath = registroBase.NisDclPrivateKeyPath;
            NisDclPathRemote = registroBase.NisDclPathRemote;
            NisDclUsernameDms = registroBase.NisDclUsernameDms;
            NisDclPasswordDms = registroBase.NisDclPasswordDms;
        }
    }

    public class NisDclParametroEstruturaUpdateModel
    {
        public NisDclParametroModel NovosDadosRegistro { get; set; }
        public NisDclParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
