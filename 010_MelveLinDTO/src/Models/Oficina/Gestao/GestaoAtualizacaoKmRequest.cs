/*
 * Filter request for mileage updates, keyed by three int codes whose Required messages never fire,
 * since an int is never null. The optional date bounds, vehicle attributes and nullable-bool
 * switches stay null when unset. EmpresaRevenda has no attribute, so null or empty text passes
 * validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class GestaoAtualizacaoKmRequest
    {
        [Required(ErrorMessage = "Informe o Código da Empresa")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "Informe o Código da Revenda")]
        public int Revenda { get; set; }
        public string EmpresaRevenda { get; set; }
        [Required(ErrorMessage = "Informe o Código de Cliente/Revenda")]
        public int ClienteRevenda { get; set; }
        public DateTime? DataUltimaAtualizacaoInicial { get; set; }

        public DateTime? DataUltimaAtualizacaoFinal { get; set; }

        public bool? ClientesQueNuncaInformaramKM { get; set; }

        public int? AnoModeloDoVeiculo { get; set; }

        public string MarcaVeiculo { get; set; }

        public string FamiliaVeiculo { get; set; }

        public bool? VeiculosComContatoDeKmPendente { get; set; }

        public bool? ClienteAceitaSerContatado { get; set; }

        public bool? ClientePCD { get; set; }

        public bool? PessoaFisica { get; set; }

        public bool? PessoaJuridica { get; set; }
    }
}
