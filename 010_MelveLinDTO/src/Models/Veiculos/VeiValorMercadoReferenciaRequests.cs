/*
 * Holds a Marca with its description, and a request carrying Empresa with optional Modelo and
 * Marca.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculos
{
    public class ListaMarcasModel
    {
        public string Marca { get; set; }
        public string DescricaoMarca { get; set; }
    }

    public class BuscaValorMercadoMarcaModeloRequest
    {
        /// <summary>
        /// Required never fails on an int.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string Marca { get; set; }
    }
}
