using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One contact of the contact-form totals drill-down: its key, status, who opened it and who it
    /// was forwarded to, its temperature, customer, last vehicle of interest and last providence.
    /// </summary>
    public class CacFormaContatoDetalhamento
    {
        public int codigoEmpresa { get; set; }
        public int codigoRevenda { get; set; }
        public long codigoContato { get; set; }
        public string descricaoStatus { get; set; }
        public string nomeUsuarioAbriu { get; set; }
        public string nomeUsuarioEncaminhado { get; set; }
        public int temperatura { get; set; }
        public string clienteNome { get; set; }
        public string veiculoInteresse { get; set; }
        public DateTime? dataContato { get; set; }
        public DateTime? dataNovoContato { get; set; }
        public string comentario { get; set; }
    }
}
