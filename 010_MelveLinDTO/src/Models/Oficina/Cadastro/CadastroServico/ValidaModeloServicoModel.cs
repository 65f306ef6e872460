/*
 * Input for checking a service model code, with the same caps on Empresa, Maodeobra and
 * ModeloServico as the full service record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class ValidaModeloServicoModel
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
         [Required]

        public int Usuario { get; set; }

        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public String Maodeobra { get; set; }

        /// <summary>
        /// Not required here, so null passes, unlike in CadastroOfiServicoModel.
        /// </summary>
        [MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public String ModeloServico { get; set; }
    }
}
