/*
 * Upload request for a mechanic's photo. IFormFile binds from multipart form data, and the keys
 * are ranged, but Imagem has no Required, so it may arrive null.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class RequestAlterarFotoMecanicoModel
    {
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }

        [Required]
        [Range(1, 9999999)]
        public int Mecanico { get; set; }

        public IFormFile Imagem { get; set; }
    }
}
