/*
 * Checks a proposal request for warning conditions and reports whether a negotiation record
 * exists. AlertaManutencaoProposta loads brand and vehicle parameters for the company and
 * dealership, validates the vehicle when one is given, and compares the client's municipality with
 * the dealership's service area. It collects messages in an ExceptionList that is raised after the
 * try block. RetornaValidacaoNegociacao looks up one negotiation by its four-part key.
 */
#region

using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;

#endregion

namespace MelveLin.VeiculoCompartilhado.Modulo;

public partial class ManutencaoPropostaModulo : BaseModulo
{
    public void AlertaManutencaoProposta(ManterPropostaRequest ManterProposta)
    {
        var Lst = new ExceptionList();
        try
        {
            // Both keys must be positive; otherwise none of the checks or lookups below run.
            if (ManterProposta.Empresa > 0 && ManterProposta.Revenda > 0)
            {
                //Marca 
                Marca = GerMarcaModulo.ObterMarca(ManterProposta.Empresa, ManterProposta.Revenda);
                // VeiParametros is read further down, so this load has to come before the
                // service-area check.
                CarregarVeiParametros(ManterProposta.Empresa, ManterProposta.Revenda);

                if (!string.IsNullOrEmpty(ManterProposta.Veiculo))
                    ValidarDadosVeiculo(ref Lst,
                                        ManterProposta.Empresa,
                                        ManterProposta.Revenda,
                                        ManterProposta.Veiculo,
                                        ManterProposta.EmpresaVeiculo,
                                        ManterProposta.Usuario.GetValueOrDefault(),
                                        ManterProposta.Contato,
                                        'A');

                if (!string.IsNullOrEmpty(VeiParametros.AreaAtuacao))
                {
                    // When ENDERECO_MALA is 2 the billing municipality is used; for any other
                    // value the delivery municipality is used.
                    var sSql = "select case when ENDERECO_MALA <> 2 then MUNICIPIO_ENTREGA else MUNICIPIO_COBRANCA end Municipio from FAT_CLIENTE where CLIENTE = :cliente";
                    var Municipio = DbContext.Obter<string>(sSql, new { cliente = ManterProposta.Cliente });

                    // IndexOf is a plain substring test on the area text, so a name contained in a
                    // longer one also passes. A missing client or municipality always triggers the
                    // alert.
                    if (Municipio == null || VeiParametros.AreaAtuacao.IndexOf(Municipio) < 0)
                    {
                        Lst.AddMessage("Município deste cliente, " + Municipio + " não pertence a Área de Atuação da Revenda!");
                        Lst.AddMessage("Área de Atuação: " + VeiParametros.AreaAtuacao);
                    }
                }

            }
        }
        catch (Exception e)
        {
            // Any failure inside the try, including one from the vehicle validation, is rewrapped
            // here with only its message.
            throw new BeltaroException("Falha ao verificar alertas da proposta. ", e.Message, new StackTrace(true), HttpStatusCode.InternalServerError.GetHashCode());
        }


        // This sits outside the try so that collected alerts are not rewrapped by the catch above.
        Lst.RaiseBeltaroException();
    }

    public bool RetornaValidacaoNegociacao(int empresa, int revenda, int proposta, int negociacao)
    {
        string sSQL = " SELECT NEGOCIACAO from VEI_NEGOCIACAO " +
                      "                           where EMPRESA = :empresa " +
                      "                             and REVENDA = :revenda " +
                      "                             and PROPOSTA = :proposta " +
                      "                             and NEGOCIACAO = :negociacao";

        var parameters = new
        {
            empresa = empresa,
            revenda = revenda,
            proposta = proposta,
            negociacao = negociacao
        };

        // Only whether a row exists matters; the returned value itself is never used.
        if (DbContext.Obter<string>(sSQL, parameters) == null)
        {
            return false;
        }
        return true;
    }
}
