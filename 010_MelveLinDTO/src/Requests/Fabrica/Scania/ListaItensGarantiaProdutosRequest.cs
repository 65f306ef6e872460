/*
 * Groups item entries under one IdGarantia; the unattributed list may be null or empty, and
 * nothing here ties each item's IdGarantia to the outer one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ListaItensGarantiaProdutosRequest
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantia { get; set; }

        public List<ListaItensGarantiaProdutos> ListaItensGarantiaProdutos { get; set; }
    }
}
