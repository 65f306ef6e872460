/*
 * Defines two plain data shapes: a brand record with two required text fields and optional
 * nullable codes, and a shape pairing a brand key with image bytes and a path.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ManutencaoMarcasModels
    {
        /// <summary>
        /// Required rejects null, empty or whitespace-only text; every other member of this class
        /// may stay null.
        /// </summary>
        [Required]
        public string marca { get; set; }
        [Required]
        public string nomeMarca { get; set; }
        public Int32? marcaSiga { get; set; }
        public Int32? marcaWebMotors { get; set; }
        public char? sistematica { get; set; }
        public Int32? codigoEstoqueVeicMMC { get; set; }
        public String idMarcaH3S { get; set; }
        public char? inativa { get; set; }
        public String codigoABRAC { get; set; }
        public String codigoMarcaRalretor { get; set; }
    }

    /// <summary>
    /// Nothing ties logoMarca and caminho together, so either, both or neither may be set.
    /// </summary>
    public class LogoMarca
    {
        public string marca { get; set; } //Sintese Marca
        public Byte[] logoMarca { get; set; } //Imagem
        public string caminho { get; set; } //caminho imagem
    }
}
