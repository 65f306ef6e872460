/*
 * Pairs a status code with raw string content, which may be null.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class PonteRequisicao
    {
        public int StatusCode { get; set; }

        public string? Content { get; set; }

    }
}
