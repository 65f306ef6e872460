/*
 * Declares one lookup of a vehicle's fiscal classification from a long fiscal-position code.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IPecClassFiscalModulo
    {
        PecClassFiscalModel RetornaClassificacaoFiscalVeiculo(long posicaoFiscal);
    }
}
