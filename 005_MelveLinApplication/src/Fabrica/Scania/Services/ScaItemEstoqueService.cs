using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Classe ScaItemEstoqueService
    /// Classe de negócios, responsavel pela manipulação de dados de Scania.ItemEstoque.
    /// </summary>
    public class ScaItemEstoqueService : BaseModulo
    {
        private readonly ScaItemEstoqueModulo bdModulo;
        /// <summary>
        /// The parameterless constructor passes a null context on to the base class and the data
        /// module.
        /// </summary>
        public ScaItemEstoqueService() : this(null) { }
        public ScaItemEstoqueService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            bdModulo = new ScaItemEstoqueModulo(dbContext);
        }

        /// <summary>
        /// Método para obter a lista do(a) Scania.ItemEstoque
        /// </summary>
        public List<ScaItemEstoqueModel> ObterListaScaItemEstoque(int Empresa, IDbTransaction transacao = null)
        {
            return bdModulo.ObterListaScaItemEstoque(Empresa, transacao);
        }

        /// <summary>
        /// Método para obter um registro do(a) Scania.ItemEstoque
        /// </summary>
        public ScaItemEstoqueModel ObterRegistroScaItemEstoque(ScaItemEstoqueBaseModel identificadorRegistro, IDbTransaction transacao = null)
        {
            return bdModulo.ObterRegistroScaItemEstoque(identificadorRegistro, transacao);
        }

        /// <summary>
        /// Método para inserir um registro do(a) Scania.ItemEstoque
        /// </summary>
        public string CriaRegistroScaItemEstoque(ScaItemEstoqueModel registro, IDbTransaction transacao = null)
        {
            return bdModulo.CriaRegistroScaItemEstoque(registro, transacao);
        }

        /// <summary>
        /// Método para alterar um registro do(a) Scania.ItemEstoque
        /// </summary>
        public string AlteraRegistroScaItemEstoque(ScaItemEstoqueModel registro, ScaItemEstoqueBaseModel identificadorRegistro, IDbTransaction transacao = null)
        {
            return bdModulo.AlteraRegistroScaItemEstoque(registro, identificadorRegistro, transacao);
        }

        /// <summary>
        /// Método para deletar um(a) Scania.ItemEstoque
        /// </summary>
        public string ExcluiRegistroScaItemEstoque(int Empresa, int ItemEstoque, IDbTransaction transacao = null)
        {
            return bdModulo.ExcluiRegistroScaItemEstoque(Empresa, ItemEstoque, transacao);
        }
    }
}
