/*
 * Holds FatOperacao, RevendaOrigem, EmpresaOrigem and the processing date of an origin operation.
 * DtaProcessamento is not nullable, so when unset it reads DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class BuscaOperacaoOrigemResult
    {
        public int FatOperacao { get; set; } // buscaOperacaoOrigem[qryBuscaOperacaoOrigem_FatOperacao.SQLQuery]
        public int RevendaOrigem { get; set; } // buscaOperacaoOrigem[qryBuscaOperacaoOrigem_RevendaOrigem.SQLQuery]
        public int EmpresaOrigem { get; set; } // buscaOperacaoOrigem[qryBuscaOperacaoOrigem_EmpresaOrigem.SQLQuery]
        public DateTime DtaProcessamento { get; set; } // buscaOperacaoOrigem[qryBuscaOperacaoOrigem_DTAPROCESSAMENTO.SQLQuery]
    }
}
