/*
 * Defines the data shapes for a cycle contract as classes nested inside one outer class, keyed by
 * Empresa, Revenda and Chassi. The base class holds those three identifying values, and the full
 * model adds Cliente, Meses, the adesão and cancelamento dates and CnpjCpf. The update model
 * builds itself from a full model plus a base model. The structure model holds exactly those two
 * parts, so its two properties can be passed straight to the update constructor.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyCicloContratoModel
    {
        public class ToyContratoCicloBaseModel
        {
            /// <summary>
            /// Range 0 to 999999 allows up to six digits and Range 0 to 99 up to two; both also
            /// reject negative values, so -1 fails.
            /// </summary>
            [Required]
            [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
            [Column("EMPRESA")]
            public int Empresa { get; set; }

            [Required]
            [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
            [Column("REVENDA")]
            public int Revenda { get; set; }

            [Required]
            [MaxLength(17)]
            [Column("CHASSI")]
            public string Chassi { get; set; }
        }

        public class ToyContratoCicloModel : ToyContratoCicloBaseModel
        {
            [Required]
            [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
            [Column("CLIENTE")]
            public int Cliente { get; set; }

            [MaxLength(3)]
            [Column("MESES")]
            public string? Meses { get; set; }

            [Column("DTA_ADESAO")]
            public DateTime? DtaAdesao { get; set; }

            [Column("DTA_CANCELAMENTO")]
            public DateTime? DtaCancelamento { get; set; }

            /// <summary>
            /// At most 14 characters, so a longer document number fails validation.
            /// </summary>
            [MaxLength(14)]
            [Column("CNPJ_CPF")]
            public string? CnpjCpf { get; set; }
        }

        public class ToyContratoCicloUpdateModel : ToyContratoCicloModel
        {
            /// <summary>
            /// Takes every value from registroBase and also copies Empresa, Revenda and Chassi from
            /// registroOriginal into the Original properties, so one object holds both the old and
            /// the new key values. Cliente and the dates come only from registroBase. If either
            /// argument is null, a NullReferenceException is thrown.
            /// </summary>
            public ToyContratoCicloUpdateModel(ToyContratoCicloModel registroBase, ToyContratoCicloBaseModel registroOriginal)
            {
                OriginalEmpresa = registroOriginal.Empresa;
                Empresa = registroBase.Empresa;

                OriginalRevenda = registroOriginal.Revenda;
                Revenda = registroBase.Revenda;

                Cliente = registroBase.Cliente;

                OriginalChassi = registroOriginal.Chassi;
                Chassi = registroBase.Chassi;

                Meses = registroBase.Meses;
                DtaAdesao = registroBase.DtaAdesao;
                DtaCancelamento = registroBase.DtaCancelamento;
                CnpjCpf = registroBase.CnpjCpf;
            }

            public int OriginalEmpresa { get; set; }
            public int OriginalRevenda { get; set; }
            public string OriginalChassi { get; set; }
        }

        /// <summary>
        /// NovosDadosRegistro and IdentificadorRegistro have the same types and roles as the update
        /// constructor's registroBase and registroOriginal; both start null until assigned.
        /// </summary>
        public class ToyContratoCicloEstruturaUpdateModel
        {
            public ToyContratoCicloModel NovosDadosRegistro { get; set; }
            public ToyContratoCicloBaseModel IdentificadorRegistro { get; set; }
        }
    }

}
