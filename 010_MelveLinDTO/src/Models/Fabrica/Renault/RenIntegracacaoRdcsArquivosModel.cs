/*
 * Maps one page of a paged file listing: the DataModel records of CurrentPage, plus PageSize,
 * TotalElements and TotalPages.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class RenIntegracacaoRdcsArquivosModel
    {
        /// <summary>
        /// Data stays null, not an empty list, when the key is absent.
        /// </summary>
        [JsonProperty("data")]
        public List<DataModel> Data { get; set; }
        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }
        [JsonProperty("totalElements")]
        public int TotalElements { get; set; }
        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }
    }

}
