/*
 * Fetches, for one IdGarantia, a flat set of data drawn from its service order and the related
 * records. This covers parts, services, mechanic, CDT period, attendance with chassis and mileage,
 * seller, solicitation, and the dealer parameters. The result is mapped by column alias onto
 * ScaDadosGarantiaClawResult through the base DbContext, with no transaction argument.
 */
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;

using System.Linq;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaDadosGarantiaClawModulo : BaseModulo
    {
        #region Métodos
        /// <summary>
        /// The left joins to parts and services multiply rows. For example, 2 part lines and 3
        /// service lines give up to 6 combined rows before DISTINCT, and Obter maps that result set
        /// into one result object. The inner joins to attendance, seller, solicitation and
        /// SCA_PARAMETRO mean nothing is returned when any of those rows is missing.
        /// </summary>
        public ScaDadosGarantiaClawResult ObterDadosGarantiaClaw(ScaDadosGarantiaClawRequest registro)
        {
            var sqlCommand = @"select distinct
	                        right(oat.CHASSI, 7) Chassi,
	                        sol.NRO_SOLICITACAO NroSolicitacao,
	                        sdg.NRO_RR NroRr,
	                        sol.DTA_INCLUSAO DtaInclusao,
	                        pie.CATEGORIA Categoria,
	                        pie.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                        opo.QUANTIDADE QtdPeca,
	                        srv.MAODEOBRA MaoDeObra,
	                        srv.CATEGORIA_SERVICO CategoriaServico,
	                        oso.QUANTIDADE QtdServico,
                            spr.EMPRESA Empresa,
                            spr.REVENDA Revenda,
	                        spr.NUMERO_DN NumeroDn,
	                        mec.NOME NomeMecanico,
	                        oat.KILOMETRAGEM Km,
	                        oos.DTA_EMISSAO DtaEmissao,
	                        ven.NOME NomeVendedor,
	                        cdt.DTA_INICIO DtaInicio,
	                        cdt.DTA_ENCERRAMENTO DtaFim,
	                        oos.NRO_OS NroOs
                        from
	                        SCA_DADOS_GARANTIA sdg
                        inner join OFI_ORDEM_SERVICO oos on
	                        (oos.EMPRESA = sdg.EMPRESA
	                        and oos.REVENDA = sdg.REVENDA
	                        and oos.NRO_OS = sdg.NRO_OS)
                        left join OFI_PECA_OS opo on
	                        (opo.EMPRESA = oos.EMPRESA
	                        and opo.REVENDA = oos.REVENDA
	                        and opo.NRO_OS = oos.NRO_OS)
                        left join PEC_ITEM_ESTOQUE pie on
	                        (pie.EMPRESA = opo.EMPRESA
	                        and pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE)
                        left join OFI_SERVICO_OS oso on
	                        (oso.EMPRESA = oos.EMPRESA
	                        and oso.REVENDA = oos.REVENDA
	                        and oso.NRO_OS = oos.NRO_OS)
                        left join OFI_SERVICO srv on
	                        (srv.EMPRESA = oso.EMPRESA
	                        and srv.SERVICO = oso.SERVICO)		
                        left join OFI_MECANICO mec on
	                        (mec.EMPRESA = oso.EMPRESA
	                        and mec.REVENDA = oso.REVENDA)
	                        and mec.MECANICO = oso.MECANICO
                        left join OFI_CDT cdt on
	                        (cdt.EMPRESA = oso.EMPRESA
	                        and cdt.REVENDA = oso.REVENDA
	                        and cdt.MECANICO = oso.MECANICO)
                        inner join OFI_ATENDIMENTO oat on
	                        (oat.EMPRESA = oos.EMPRESA
	                        and oat.REVENDA = oos.REVENDA
	                        and oat.CONTATO = oos.CONTATO)
                        inner join FAT_VENDEDOR ven on
	                        (ven.EMPRESA = oat.EMPRESA
	                        and ven.REVENDA = oat.REVENDA
	                        and ven.VENDEDOR = oat.VENDEDOR)
                        inner join OFI_SOLICITACAO sol on
	                        (sol.EMPRESA = oat.EMPRESA
	                        and sol.REVENDA = oat.REVENDA
	                        and sol.CONTATO = oat.CONTATO)
                        inner join SCA_PARAMETRO spr on
	                        (spr.EMPRESA = sdg.EMPRESA
	                        and spr.REVENDA = sdg.REVENDA)
                        where sdg.ID_GARANTIA = :IdGarantia"; 

            // registro is the parameter source, so it must expose IdGarantia for :IdGarantia.
            return DbContext.Obter<ScaDadosGarantiaClawResult>(sqlCommand, registro);
        }
        #endregion
    }
}
