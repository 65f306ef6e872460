/*
 * Computes two amounts for one vehicle incidence: a present (corrected) value and a historical
 * value. Execute fetches the historical value from the module, picks a calculation date and a base
 * date, and then either keeps the historical value, runs a two-stage repurchase correction, or
 * makes one present-value call. The only state is the data object given to the constructor; the
 * module is passed on each call.
 */
using System;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies;

namespace MelveLin.Veiculo.Modulo.ConsultaCustoVeiculo.Strategies;

public class VeiculoIncidenciaGenericaStrategy : IVeiculoIncidenciaCalculoStrategy
{
    private readonly VeiculoIncidenciaGenericaStrategyData _data;

    public VeiculoIncidenciaGenericaStrategy(VeiculoIncidenciaGenericaStrategyData data)
    {
        _data = data;
    }

    /// <summary>
    /// Returns zero when no vehicle code is set. Otherwise it asks the module for the incidence,
    /// passing false and a "$" marker when the incidence is "C", or an empty string for any other
    /// incidence.
    /// </summary>
    private decimal CalculaValorHistoricoInicial(IVeiculoCompartilhadoModulo modulo)
    {
        if (string.IsNullOrEmpty(_data.Veiculo))
        {
            if (_data.PercentualFormula.HasValue)
            {
                _ = _data.PercentualFormula.Value;
            }
        }
        else
        {
            var dataIncidencia = new BuscaIncidenciaData(
                _data.Veiculo,
                _data.Formula,
                _data.Empresa,
                _data.Revenda,
                _data.LinhaFormula,
                _data.ValorPercentualVariavel,
                _data.DataProcessamento,
                false,
                _data.Incidencia == "C" ? "$" : string.Empty
            );

            return modulo.BuscaIncidencia(dataIncidencia);
        }

        return decimal.Zero;
    }


    /// <summary>
    /// True only for incidence "B" with type 'N', or incidence "B" with type 'E' and a reference
    /// other than 'B', and then only when an end date exists. Execute checks this before it reads
    /// DataFim!.Value.
    /// </summary>
    private bool UtilizaDataFim()
    {
        if (_data.Incidencia == "B" && _data.Tipo == 'N' ||
            _data.Incidencia == "B" && _data.Tipo == 'E' && _data.Referencia != 'B')
        {
            return _data.DataFim.HasValue;
        }

        return false;
    }


    /// <summary>
    /// The repurchase date defaults to dataRef and is capped at it. If dataRef is later, stage one
    /// corrects up to the repurchase date with no extra days. Stage two then uses UfPadrao from
    /// that date to dataRef plus the extra days. Example: repurchase Feb 1, dataRef Mar 10, 2 extra
    /// days gives Feb 1 and then Feb 1 to Mar 12.
    /// </summary>
    private decimal CalculaValorPresenteRecompra(decimal valorHistorico, DateTime dataRef,
        IVeiculoCompartilhadoModulo modulo)
    {
        var dataRecompra = _data.DataRecompra ?? dataRef;

        if (dataRecompra > dataRef)
        {
            dataRecompra = dataRef;
        }

        var regraIndice = modulo.Parametro.UbPadrao ?? _data.LinhaFormula;

        var dataTrabalho = dataRef > dataRecompra ? dataRecompra : dataRecompra.AddDays(_data.DiasAdicionaisVendaFormula ?? 0);

        var dataTrabalhoRecompra = new CalculaValorPresenteData(
            _data.Empresa,
            _data.Revenda,
           (int)regraIndice,
            _data.Incidencia,
            _data.Veiculo,
            valorHistorico,
            _data.DataAuxiliar,
            dataTrabalho
        );

        var valorPresente = modulo.CalculaValorPresente(dataTrabalhoRecompra);

        if (dataRef > dataRecompra)
        {
            regraIndice = modulo.Parametro.UfPadrao ?? _data.LinhaFormula;

            dataRef = dataRef.AddDays(_data.DiasAdicionaisVendaFormula ?? 0);

            // The copy keeps company, dealer, incidence and vehicle, and replaces the index, value
            // and both dates.
            var value = dataTrabalhoRecompra with { Indice = (int)regraIndice, Valor = valorPresente, Data1 = dataRecompra, Data2 = dataRef};
            
            valorPresente = modulo.CalculaValorPresente(value);
        }

        return valorPresente;
    }

    /// <summary>
    /// Throws ArgumentNullException when modulo is null. Returns the present value first, then the
    /// historical value.
    /// </summary>
    public (decimal, decimal) Execute(IVeiculoCompartilhadoModulo? modulo = null)
    {
        if (modulo == null)
        {
            throw new ArgumentNullException(nameof(modulo));
        }

        decimal valorPresenteRebate;

        var valorHistorico = CalculaValorHistoricoInicial(modulo);

        var dataCalculo = UtilizaDataFim() ? _data.DataFim!.Value : _data.DataVenda;

        var dataBaseIpca = _data.Referencia == 'R'
            ? _data.DataAuxiliar
            : modulo.BuscaReferencia(_data.Veiculo, _data.Formula, _data.Empresa, _data.LinhaFormula, _data.DataProcessamento);

        // With a base date on or after the calculation date and deflation not considered, no
        // correction is applied.
        if (dataBaseIpca >= dataCalculo && !_data.ConsideraDeflacao)
        {
            valorPresenteRebate = valorHistorico;
        }
        else if (_data.Referencia == 'R')
        {
            valorPresenteRebate = CalculaValorPresenteRecompra(valorHistorico, dataCalculo, modulo);
        }
        else
        {
            dataCalculo = dataCalculo.AddDays(_data.DiasAdicionaisVendaFormula ?? 0);

            var valorPresenteRebateData = new CalculaValorPresenteData(
                _data.Empresa,
                _data.Revenda,
                _data.Indice ?? 0,
                _data.Incidencia,
                _data.Veiculo,
                valorHistorico,
                dataBaseIpca,
                dataCalculo
            );

            valorPresenteRebate = modulo.CalculaValorPresente(valorPresenteRebateData);
        }

        // Type 'E' zeroes the second item. Incidence "J" returns the historical value as the first
        // item; other incidences return only the gain. Example: historical 100, present 106 gives
        // (6, 0).
        if (_data.Tipo == 'E')
        {
            if (_data.Incidencia == "J")
            {
                valorPresenteRebate = valorHistorico;
                valorHistorico = 0;
                return (valorPresenteRebate, valorHistorico);
            }
            else
            {
                valorPresenteRebate -= valorHistorico;
                valorHistorico = 0;
            }
        }

        return (valorPresenteRebate, valorHistorico);
    }
}
