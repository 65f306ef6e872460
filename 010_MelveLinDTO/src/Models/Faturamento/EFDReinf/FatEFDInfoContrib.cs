/*
 * Maps one record to database columns through Column attributes, with DataAnnotations limits, in
 * three layers. FatEfdEvtinfocontriBaseModel holds only the required key Id, and
 * FatEfdEvtinfocontriModel adds every data column. FatEfdEvtinfocontriUpdateModel copies a full
 * record and keeps, in OriginalId, the key of the record being replaced.
 * FatEfdEvtinfocontriEstruturaUpdateModel bundles the two inputs that constructor takes, the new
 * data and the identifier of the existing row, so a caller can pass both together.
 */
using MelveLin.DTO.Attributes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    /// <summary>
    /// Key-only shape that is enough to identify a row without carrying its data; the update
    /// constructor and FatEfdEvtinfocontriEstruturaUpdateModel use it for the existing record.
    /// </summary>
    public class FatEfdEvtinfocontriBaseModel
    {
        /// <summary>
        /// Required rejects a null or empty Id when DataAnnotations validation runs, and
        /// MaxLength(36) caps it at 36 characters; neither rule is enforced on plain assignment.
        /// </summary>
        [Required]
        [MaxLength(36)]
        [Column("ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Numeric and flag columns are nullable (int?, char?), so an absent value stays null instead
    /// of becoming 0 or the zero char; MaxLength limits on the strings are checked only when
    /// validation runs.
    /// </summary>
    public class FatEfdEvtinfocontriModel : FatEfdEvtinfocontriBaseModel
    {
        [Column("TPAMB")]
        public int? Tpamb { get; set; }
        [Column("PROCEMI")]
        public int? Procemi { get; set; }
        [MaxLength(20)]
        [Column("VERPROC")]
        public string Verproc { get; set; }
        [Column("TPINSC")]
        public int? Tpinsc { get; set; }
        [MaxLength(14)]
        [Column("NRINSC")]
        public string Nrinsc { get; set; }
        [MaxLength(7)]
        [Column("INIVALID")]
        public string Inivalid { get; set; }
        [MaxLength(7)]
        [Column("FIMVALID")]
        public string Fimvalid { get; set; }
        [MaxLength(2)]
        [Column("CLASSTRIB")]
        public string Classtrib { get; set; }
        [Column("INDESCRITURACAO")]
        public int? Indescrituracao { get; set; }
        [Column("INDDESONERACAO")]
        public int? Inddesoneracao { get; set; }
        [Column("INDACORDOISENMULTA")]
        public int? Indacordoisenmulta { get; set; }
        [Column("INDSITPJ")]
        public int? Indsitpj { get; set; }
        [MaxLength(70)]
        [Column("NMCTT")]
        public string Nmctt { get; set; }
        [MaxLength(11)]
        [Column("CPFCTT")]
        public string Cpfctt { get; set; }
        [MaxLength(13)]
        [Column("FONEFIXO")]
        public string Fonefixo { get; set; }
        [MaxLength(13)]
        [Column("FONECEL")]
        public string Fonecel { get; set; }
        [MaxLength(60)]
        [Column("EMAILCTT")]
        public string Emailctt { get; set; }
        [MaxLength(14)]
        [Column("CNPJSOFTHOUSE")]
        public string Cnpjsofthouse { get; set; }
        [MaxLength(115)]
        [Column("NMRAZAO")]
        public string Nmrazao { get; set; }
        [MaxLength(70)]
        [Column("NMCONT")]
        public string Nmcont { get; set; }
        [MaxLength(13)]
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [MaxLength(60)]
        [Column("EMAIL")]
        public string Email { get; set; }

        [Column("IDEEFR")]
        public char? Ideefr { get; set; }
        [MaxLength(14)]
        [Column("CNPJEFR")]
        public string Cnpjefr { get; set; }

        [MaxLength(1000)]
        [Column("URL")]
        public string Url { get; set; }
        [MaxLength(30)]
        [Column("CERTIFICADO")]
        public string Certificado { get; set; }
        [MaxLength(30)]
        [Column("SENHA")]
        public string Senha { get; set; }
        [MaxLength(10)]
        [Column("VERSAO")]
        public string Versao { get; set; }
        [MaxLength(7)]
        [Column("INIVALIDNOVA")]
        public string Inivalidnova { get; set; }
        [MaxLength(7)]
        [Column("FIMVALIDNOVA")]
        public string Fimvalidnova { get; set; }

        /// <summary>
        /// This is the class's only default: a new instance starts with "S", so a caller that never
        /// sets it still has a one-character value.
        /// </summary>
        [MaxLength(1)]
        [Column("CENTRALIZA_MATRIZ")]
        public string CentralizaMatriz { get; set; } = "S";

        [Column("STATUS")]
        public char? Status { get; set; }

        [Column("INDUNIAO")]
        public char? Induniao { get; set; }

        [MaxLength(10)]
        [Column("DTOBITO")]
        public string Dtobito { get; set; }

        [MaxLength(10)]
        [Column("DTTRANSFFINSLUCR")]
        public string Dttransffinslucr { get; set; }

        [MaxLength(1000)]
        [Column("URL_ASSINC")]
        public string UrlAssinc { get; set; }

        [MaxLength(10)]
        [Column("VERSAO_ASSINC")]
        public string VersaoAssinc { get; set; }

        [MaxLength(10)]
        [Column("VERPROC_ASSINC")]
        public string VerprocAssinc { get; set; }

    }

    /// <summary>
    /// Declares no parameterless constructor, so new() without arguments cannot create it;
    /// instances come from the two-argument constructor.
    /// </summary>
    public class FatEfdEvtinfocontriUpdateModel : FatEfdEvtinfocontriModel
    {
        /// <summary>
        /// Holds the key the record had before the update, kept apart from Id, which holds the new
        /// key. It carries no Column or validation attribute.
        /// </summary>
        public string OriginalId { get; set; }

        /// <summary>
        /// Both arguments must be non-null, because each is dereferenced without a check. Every
        /// property declared on FatEfdEvtinfocontriModel is copied one by one, so a property added
        /// there must also be added here or the update model keeps that property's default.
        /// </summary>
        public FatEfdEvtinfocontriUpdateModel(FatEfdEvtinfocontriModel registroBase, FatEfdEvtinfocontriBaseModel registroOriginal)
            : base()
        {
            // Example: renaming key "A" to "B" passes registroOriginal.Id = "A" and
            // registroBase.Id = "B", giving OriginalId "A" and Id "B". When the key is unchanged,
            // the two fields are equal.
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Tpamb = registroBase.Tpamb;
            Procemi = registroBase.Procemi;
            Verproc = registroBase.Verproc;
            Tpinsc = registroBase.Tpinsc;
            Nrinsc = registroBase.Nrinsc;
            Inivalid = registroBase.Inivalid;
            Fimvalid = registroBase.Fimvalid;
            Classtrib = registroBase.Classtrib;
            Indescrituracao = registroBase.Indescrituracao;
            Inddesoneracao = registroBase.Inddesoneracao;
            Indacordoisenmulta = registroBase.Indacordoisenmulta;
            Indsitpj = registroBase.Indsitpj;
            Nmctt = registroBase.Nmctt;
            Cpfctt = registroBase.Cpfctt;
            Fonefixo = registroBase.Fonefixo;
            Fonecel = registroBase.Fonecel;
            Emailctt = registroBase.Emailctt;
            Cnpjsofthouse = registroBase.Cnpjsofthouse;
            Nmrazao = registroBase.Nmrazao;
            Nmcont = registroBase.Nmcont;
            Telefone = registroBase.Telefone;
            Email = registroBase.Email;
            Ideefr = registroBase.Ideefr;
            Cnpjefr = registroBase.Cnpjefr;
            Url = registroBase.Url;
            Certificado = registroBase.Certificado;
            Senha = registroBase.Senha;
            Versao = registroBase.Versao;
            Inivalidnova = registroBase.Inivalidnova;
            // CentralizaMatriz is copied too, so it takes the source value and not the "S"
            // default.
            CentralizaMatriz = registroBase.CentralizaMatriz;
            Fimvalidnova = registroBase.Fimvalidnova;
            Status = registroBase.Status;
            Induniao = registroBase.Induniao;
            Dtobito = registroBase.Dtobito;
            Dttransffinslucr = registroBase.Dttransffinslucr;
            UrlAssinc = registroBase.UrlAssinc;
            VersaoAssinc = registroBase.VersaoAssinc;
            VerprocAssinc = registroBase.VerprocAssinc;
        }
    }

    /// <summary>
    /// NovosDadosRegistro and IdentificadorRegistro have the same types as the constructor's
    /// registroBase and registroOriginal parameters; both are null until set.
    /// </summary>
    public class FatEfdEvtinfocontriEstruturaUpdateModel
    {
        public FatEfdEvtinfocontriModel NovosDadosRegistro { get; set; }
        public FatEfdEvtinfocontriBaseModel IdentificadorRegistro { get; set; }
    }
}
