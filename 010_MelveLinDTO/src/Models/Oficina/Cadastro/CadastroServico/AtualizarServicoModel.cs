/*
 * Carries the fields for updating a service entry, and only Empresa is marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class AtualizarServicoModel
    {
        [Required]
        public int Empresa { get; set; }
        public String ModeloServico { get; set; }
        /// <summary>
        /// Nullable, so a price can be left unset, while UnidadeTempo always has a value, 0 by
        /// default.
        /// </summary>
        public Double? ValServicoUnitario { get; set; }
        public Double UnidadeTempo { get; set; }
        public String Maodeobra { get; set; }
    }
}
