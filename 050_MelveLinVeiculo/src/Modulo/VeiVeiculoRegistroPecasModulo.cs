using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Parts aggregated to ('A') or removed from ('D') a vehicle (VEI_VEICULO_REGISTRO_PECAS),
    /// each record tied to the service order that did it and, for a removal, to the entry invoice
    /// of the removed parts (branch and contact of FAT_MOVIMENTO_CAPA).
    /// </summary>
    public class VeiVeiculoRegistroPecasModulo : BaseModulo
    {
        public VeiVeiculoRegistroPecasModulo() : this(null) { }

        public VeiVeiculoRegistroPecasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Aggregation/removal records of the vehicle, newest first.
        /// </summary>
        public List<AgregaDesagregaVeiculoModel> ObterListaAgregaDesagregaVeiculo(string veiculo)
        {
            const string sql = @"SELECT VRP.EMPRESA Empresa,
                                        VRP.VEICULO Veiculo,
                                        VRP.NRO_REGISTRO NroRegistro,
                                        VRP.DTA_REGISTRO DtaRegistro,
                                        VRP.TIPO Tipo,
                                        VRP.DESCRICAO Descricao,
                                        VRP.NRO_OS_SERVICO NroOsServico,
                                        VRP.REVENDA_NF_ENTRADA RevendaNfEntrada,
                                        VRP.CONTATO_NF_ENTRADA ContatoNfEntrada
                                   FROM VEI_VEICULO_REGISTRO_PECAS VRP
                                  WHERE VRP.VEICULO = :veiculo
                                  ORDER BY VRP.DTA_REGISTRO DESC, VRP.NRO_REGISTRO DESC";

            return DbContext.ObterLista<AgregaDesagregaVeiculoModel>(sql, new { veiculo });
        }

        /// <summary>
        /// The removal record of the service order, with the entry invoice it generated (number,
        /// series, transaction, counter, operation and the operation's payment condition). Null when
        /// the order removed no parts of the vehicle.
        /// </summary>
        public OfiAgregaDesagregaAux ObtemAgregaDesagregaFiltradoOS(int empresa, string veiculo, int nroOS, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT VRP.EMPRESA EmpresaVRP,
                                        VRP.REVENDA_NF_ENTRADA RevendaNFEntrada,
                                        VRP.CONTATO_NF_ENTRADA ContatoNFEntrada,
                                        FMC.EMPRESA Empresa,
                                        FMC.REVENDA Revenda,
                                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        FMC.TIPO_TRANSACAO TipoTransacao,
                                        FMC.CONTADOR Contador,
                                        FMC.OPERACAO FatOperacao,
                                        FOC.CONDICAO CondicaoNFDesagrega
                                   FROM VEI_VEICULO_REGISTRO_PECAS VRP
                                   JOIN FAT_MOVIMENTO_CAPA FMC
                                     ON (FMC.EMPRESA = VRP.EMPRESA
                                    AND FMC.REVENDA = VRP.REVENDA_NF_ENTRADA
                                    AND FMC.CONTATO = VRP.CONTATO_NF_ENTRADA)
                                   LEFT JOIN FAT_OPERACAO_CONDICAO FOC
                                     ON (FOC.EMPRESA = FMC.EMPRESA
                                    AND FOC.REVENDA = FMC.REVENDA
                                    AND FOC.OPERACAO = FMC.OPERACAO
                                    AND FOC.CONTADOR = 0)
                                  WHERE VRP.EMPRESA = :empresa
                                    AND VRP.VEICULO = :veiculo
                                    AND VRP.NRO_OS_SERVICO = :nroOS
                                    AND VRP.TIPO = 'D'";

            return DbContext.Obter<OfiAgregaDesagregaAux>(sql, new { empresa, veiculo, nroOS }, transaction);
        }

        /// <summary>
        /// Removes the records the service order made for the vehicle.
        /// </summary>
        public void DeletaVeiculoRegistroPecas(int empresa, string veiculo, int nroOS, IDbTransaction transaction = null)
        {
            const string sql = @"DELETE FROM VEI_VEICULO_REGISTRO_PECAS
                                  WHERE EMPRESA = :empresa
                                    AND VEICULO = :veiculo
                                    AND NRO_OS_SERVICO = :nroOS";

            DbContext.Execute(sql, new { empresa, veiculo, nroOS }, transaction);
        }
    }
}
