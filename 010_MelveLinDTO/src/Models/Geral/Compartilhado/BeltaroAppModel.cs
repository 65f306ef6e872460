/*
 * Carries a required application choice from BeltaroAppEnum and exposes select options built from
 * that same enum.
 */
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class BeltaroAppModel
    {
        [Required]
        public BeltaroAppEnum Aplicativo { get; set; }
        /// <summary>
        /// This property is expression-bodied, so EnumExtension is called again on every read and
        /// nothing is stored in the instance.
        /// </summary>
        public List<ListaSelectModel> IdentificadorBeltaroApp => EnumExtension.ObterOpcoesSelectDeEnum<BeltaroAppEnum>();
    }
}
