/*
 * Loads the items of one promotion from DRARORO_PROMOCAO_ITEM into DRAROROPromocaoItemModel
 * objects, matching on company, promotion code, sequence, brand and DMS location.
 */
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;


namespace MelveLin.Fabrica.DRARORO.Modulos
{
    /// <summary>
    /// Reads promotion items from DRARORO_PROMOCAO_ITEM.
    /// </summary>
    public class DRAROROPromocaoItemModulo : Infra.Modulos.BaseModulo
    {
        public DRAROROPromocaoItemModulo() : this(null)
        {
        }

        public DRAROROPromocaoItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<DRAROROPromocaoItemModel> ObterLista(int pEmpresa, string pCodPromocao, int pSequenciaDiv, string pMarca, string pLocalDMS)
        {
            // Each column is aliased to a DRAROROPromocaoItemModel property name so that
            // ObterLista can map rows by name, for example HPI.PN to ItemEstoque; renaming a
            // property means changing its alias here.
            string SQL = @"Select  HPI.COD_DIVULGACAO_COMERCIAL CodPromocao,
                                    HPI.MARCA Marca,
                                    HPI.MODELO_VEICULO ModeloVeiculo,
                                    HPI.PN ItemEstoque,
                                    HPI.DTA_REGISTRO DataRegistro,
                                    HPI.DESCRICAO_ITEM DescricaoItem,
                                    HPI.PRECO_LISTA PrecoLista,
                                    HPI.PRECO_CONCESSIONARIA PrecoConcessionaria,
                                    HPI.PRECO_PUBLICO PrecoPublico,
                                    HPI.DTA_INICIO DataInicio,
                                    HPI.DTA_FIM DataFim
                            From DRARORO_PROMOCAO_ITEM HPI
                            Where HPI.EMPRESA = :Empresa
                                and HPI.COD_DIVULGACAO_COMERCIAL = :CodPromocao
                                and HPI.SEQUENCIA_DIVULGACAO = :SequenciaDiv
                                and HPI.MARCA = :Marca
                                and HPI.LOCAL_DMS = :LocalDMS";

            // The names in the anonymous object must match the :placeholders in SQL. All five
            // conditions are plain equality with no optional parts, so a null pCodPromocao, pMarca
            // or pLocalDMS compares as SQL NULL and matches no row.
            return this.DbContext.ObterLista<DRAROROPromocaoItemModel>(SQL, new { Empresa = pEmpresa, CodPromocao = pCodPromocao, SequenciaDiv = pSequenciaDiv, Marca = pMarca, LocalDMS = pLocalDMS });
        }
    }
}
