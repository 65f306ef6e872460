/*
 * Describes one row of settings keyed by Empresa and Revenda, mapping each property to a column
 * through the Column attribute. DataAnnotations mark the two keys as Required and cap each text
 * column at 300 characters. Four nullable contact fields feed the computed
 * PossuiConfiguracaoContato, which is the only property with logic.
 */
using System;
using MelveLin.DTO.Enumerations;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroRegistroVisitaModel
    {
        /// <summary>
        /// Empresa and Revenda are non-nullable, so an unset value is 0, and Required accepts 0
        /// because it only rejects null.
        /// </summary>
        [Required, Column("EMPRESA")]
        public Int32 Empresa { get; set; }

        [Required, Column("REVENDA")]
        public Int32 Revenda { get; set; }

        [Column("DIAS_ATUALIZACAO_CLIENTE")]
        public Int32? DiasAtualizacaoCliente { get; set; }

        [Column("FORMA_CONTATO_REG_VIS")]
        public Int32? FormaContatoRegVis { get; set; }

        [Column("TIPO_CONTATO_REG_VIS")]
        public Int64? TipoContatoRegVis { get; set; }

        [Column("SUB_TIPO_CONTATO_REG_VIS")]
        public Int64? SubTipoContatoRegVis { get; set; }

        [Column("ORIGEM_TRAFEGO_REG_VIS")]
        public Int32? OrigemTrafegoRegVis { get; set; }

        /// <summary>
        /// This and the seven text columns below are optional, since none is Required. Null passes,
        /// and only lengths over 300 fail validation.
        /// </summary>
        [Column("USU_SUGESTAO_VEICULOS"), MaxLength(300)]
        public String UsuSugestaoVeiculos { get; set; }

        [Column("USU_SUGESTAO_ASSIS_TECNICA"), MaxLength(300)]
        public String UsuSugestaoAssisTecnica { get; set; }

        [Column("USU_SUGESTAO_PECAS"), MaxLength(300)]
        public String UsuSugestaoPecas { get; set; }

        [Column("USU_SUGESTAO_FINANCEIRO"), MaxLength(300)]
        public String UsuSugestaoFinanceiro { get; set; }

        [Column("USU_RECLAMACAO_VEICULOS"), MaxLength(300)]
        public String UsuReclamacaoVeiculos { get; set; }

        [Column("USU_RECLAMACAO_ASSIS_TECNICA"), MaxLength(300)]
        public String UsuReclamacaoAssisTecnica { get; set; }

        [Column("USU_RECLAMACAO_PECAS"), MaxLength(300)]
        public String UsuReclamacaoPecas { get; set; }

        [Column("USU_RECLAMACAO_FINANCEIRO"), MaxLength(300)]
        public String UsuReclamacaoFinanceiro { get; set; }

        /// <summary>
        /// Get-only, with no Column attribute, and computed each time it is read. It is true only
        /// when all four contact fields have values. For example, three set with
        /// OrigemTrafegoRegVis null gives false. DiasAtualizacaoCliente has no effect on it.
        /// </summary>
        public Boolean PossuiConfiguracaoContato
        {
            get { return FormaContatoRegVis.HasValue && TipoContatoRegVis.HasValue && SubTipoContatoRegVis.HasValue && OrigemTrafegoRegVis.HasValue; }
        }

    }
}
