/*
 * Describes one field placed on a form: its Linha and Coluna position, type, size, content, an
 * optional condition with its content, a mask, a composition flag and a source field.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCampoFormularioModel
    {
        [MaxLength(30)]
        public string Campo { get; set; }

        /// <summary>
        /// Range(0, 999) limits Linha, Coluna and Tamanho to three digits. For example, 1000 fails,
        /// and so does -1.
        /// </summary>
        [Range(0, 999)]
        public int Linha { get; set; }

        [Range(0, 999)]
        public int Coluna { get; set; }

        public char Tipo { get; set; }

        [Range(0, 999)]
        public int Tamanho { get; set; }

        [MaxLength(130)]
        public string Conteudo { get; set; }

        [MaxLength(3)]
        public string Condicao { get; set; }

        [MaxLength(130)]
        public string CondicaoConteudo { get; set; }

        [MaxLength(50)]
        public string Mascara { get; set; }
        public char Composicao { get; set; }

        [MaxLength(50)]
        public string CampoOrigem { get; set; }
        /// <summary>
        /// The only nullable char here. Tipo and Composicao always hold a value.
        /// </summary>
        public char? ImprimeBrirazoLinha { get; set; }
    }
}
