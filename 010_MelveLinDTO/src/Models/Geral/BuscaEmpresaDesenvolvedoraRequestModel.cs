/*
 * Holds the Empresa and Revenda numbers, an optional Consolidado text and a Vigencia date for a
 * BuscaEmpresaDesenvolvedora request.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscaEmpresaDesenvolvedoraRequestModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string? Consolidado { get; set; }
        public DateTime Vigencia { get; set; }
    }
}
