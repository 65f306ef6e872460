/*
 * Carries the registration data of a developer company: only CnpjEmpresaDesenv is required, and
 * because it is a string, Required rejects null, empty or whitespace-only text. The other fields,
 * name, address, contact and an optional VigenciaInicial to VigenciaFinal window, have no
 * validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerEmpresaDesenvolvedoraModel
    {

        [Required]
        public string CnpjEmpresaDesenv { get; set; }
        public string RazaoSocialDesenv { get; set; }
        public string NomeFantasiaDesenv { get; set; }
        public string InscricaoEstadualDesenv { get; set; }
        public string? InscricaoMunicipalDesenv { get; set; }
        public string EnderecoDesenv { get; set; }
        public string NroEnderecoDesenv { get; set; }
        public string BairroDesenv { get; set; }
        public string CidadeDesenv { get; set; }
        /// <summary>
        /// CepDesenv is an int, so a leading zero is not kept: 01310100 is held as 1310100.
        /// </summary>
        public int  CepDesenv { get; set; }
        public string UfDesenv { get; set; }
        public string? ComplementoDesenv { get; set; }
        public string? TelefoneDesenv { get; set; }
        public string? ResponsavelTecnicoDesenv { get; set; }
        public string? EmailDesenv { get; set; }
        public DateTime? VigenciaInicial { get; set; }
        public DateTime? VigenciaFinal { get; set; }
    }
}
