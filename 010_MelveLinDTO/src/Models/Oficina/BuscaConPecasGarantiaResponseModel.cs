/*
 * Wraps the rows of a parts warranty search in one Resultado list.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
    {
    public class BuscaConPecasGarantiaResponseModel
        {
        public List<ResultConPecasGarantia> Resultado { get; set; }
        }
    }
