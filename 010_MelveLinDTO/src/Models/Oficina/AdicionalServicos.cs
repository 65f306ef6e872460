/*
 * Data shapes for additional-service records keyed by Empresa plus the AdicionalServico code. The
 * base model holds only that key, and the full model adds the description, the priority and the
 * modification date. The update model holds the key a record had beside the values it should get.
 * OfiAdicionalServicoEstruturaUpdateModel carries those same two parts as plain properties, and
 * their types match the update constructor's two parameters. Column attributes map each property
 * to its table column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAdicionalServicoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(8)]
        [Column("ADICIONAL_SERVICO")]
        public string AdicionalServico { get; set; }
    }

    public class OfiAdicionalServicoModel : OfiAdicionalServicoBaseModel
    {
        [Required]
        [MaxLength(270)]
        [Column("DES_ADICIONAL_SERVICO")]
        public string DesAdicionalServico { get; set; }

        [Column("PRIORIDADE")]
        public int? Prioridade { get; set; }

        [Column("DTA_MODIFICACAO")]
        public DateTime? DtaModificacao { get; set; }
    }

    public class OfiAdicionalServicoUpdateModel : OfiAdicionalServicoModel
    {
        public int OriginalEmpresa { get; set; }

        public string OriginalAdicionalServico { get; set; }

        /// <summary>
        /// Only the two key fields are read from registroOriginal, and every other value comes from
        /// registroBase. With no parameterless constructor, an instance can only be built from both
        /// objects.
        /// </summary>
        public OfiAdicionalServicoUpdateModel(OfiAdicionalServicoModel registroBase, OfiAdicionalServicoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalAdicionalServico = registroOriginal.AdicionalServico;
            AdicionalServico = registroBase.AdicionalServico;

            DesAdicionalServico = registroBase.DesAdicionalServico;
            Prioridade = registroBase.Prioridade;
            DtaModificacao = registroBase.DtaModificacao;
        }
    }

    public class OfiAdicionalServicoEstruturaUpdateModel
    {
        public OfiAdicionalServicoModel NovosDadosRegistro { get; set; }

        public OfiAdicionalServicoBaseModel IdentificadorRegistro { get; set; }
    }

    public class SelRegistroOfiAdicionalServicoModel
    {
        [Required]
        public int Empresa { get; set; }

        public string Selecionados { get; set; }
    }
}
