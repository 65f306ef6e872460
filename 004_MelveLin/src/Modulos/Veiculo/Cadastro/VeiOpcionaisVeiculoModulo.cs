/*
 * Maintains vehicle optional items in VEI_OPCIONAL, keyed by OPCIONAL alone. Literal SQL is built
 * from the arguments, run through ManipulasiData, and each change is logged by GravaLogAlteracao.
 * Insert and update rebuild a VeiOpcionaisVeiculoModels from the same arguments to serve as the
 * log's after image. Update and delete first read the stored row as the before image.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Geral;
using MelveLin.Utils;
using System.Data;

namespace MelveLin.Modulos.Veiculo.Cadastro
{
    public class VeiOpcionaisVeiculoModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public DataSet GetOpcionais()
        {
            // Returns the raw column names, unlike GetSelectString, which aliases them to model
            // property names.
            string sql = "select OPCIONAL, DES_OPCIONAL, OPCIONAL_WEB_USADOS, TORRE, ID_ICARROS from VEI_OPCIONAL order by OPCIONAL";
            return Conexao.GetInstance().GetData(sql);
        }

        /// <summary>
        /// Only the description is quoted, with single quotes doubled; the other values go in as
        /// given. Absent values therefore arrive as the text null, which becomes the SQL NULL
        /// keyword. For example, 7, "Ar", null, null, 55 gives values (7,'Ar',null,null,55).
        /// </summary>
        public void PostOpcionais(object opcional, object desOpcional, object opcionalWebUsados, object torre, object idICarros)
        {
            string sql;
            sql = "insert into VEI_OPCIONAL (OPCIONAL, DES_OPCIONAL, OPCIONAL_WEB_USADOS,TORRE, ID_ICARROS ) values (" +
                  opcional.ToString() + ",'" + ((desOpcional) == null ? null : desOpcional.ToString().Replace("'", "''")) + "'," +
                  opcionalWebUsados.ToString() + "," +
                  torre.ToString() + "," +
                  idICarros.ToString() + ")";
            Conexao.GetInstance().ManipulasiData(sql);

            VeiOpcionaisVeiculoModels setTemp = new VeiOpcionaisVeiculoModels();
            setTemp.opcional = Convert.ToInt32(opcional);
            setTemp.desOpcional = desOpcional.ToString();

            // The word null in any case leaves the model field at its default instead of reaching
            // Convert; the same check repeats for torre and idICarros.
            if (opcionalWebUsados.ToString().ToLower() != "null")
            {
                setTemp.opcionalWebUsados = Convert.ToInt32(opcionalWebUsados);
            }

            if (torre.ToString().ToLower() != "null")
            {
                setTemp.torre = Convert.ToChar(torre);
            }
            if (idICarros.ToString().ToLower() != "null")
            {
                setTemp.idICarros = Convert.ToInt32(idICarros);
            }
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "VEI_OPCIONAL", $"{opcional}", setTemp, setTemp);
        }

        /// <summary>
        /// opcionalOriginal is the key before the change. It selects the before image and the row
        /// to update, since OPCIONAL itself may be set to the new opcional, and the log is keyed
        /// under that new value.
        /// </summary>
        public void PutOpcionais(object opcionalOriginal, object opcional, object desOpcional, object opcionalWebUsados, object torre, object idICarros)
        {
            var sql = $"{GetSelectString()} WHERE OPCIONAL = {opcionalOriginal}";
            var opcionalCadastrado = Conexao.GetInstance().Obter<VeiOpcionaisVeiculoModels>(sql);
            string Sql = "update VEI_OPCIONAL set OPCIONAL =" + opcional.ToString() + ",DES_OPCIONAL ='" + (desOpcional == null ? null : desOpcional.ToString().Replace("'", "''")) +
                                                  "',OPCIONAL_WEB_USADOS =" + opcionalWebUsados.ToString() +
                                                  ",TORRE =" + torre.ToString() +
                                                  ",ID_ICARROS =" + idICarros.ToString() +
                                               " where OPCIONAL =" + opcionalOriginal.ToString();
            Conexao.GetInstance().ManipulasiData(Sql);

            VeiOpcionaisVeiculoModels setTemp = new VeiOpcionaisVeiculoModels();
            setTemp.opcional = Convert.ToInt32(opcional);
            setTemp.desOpcional = desOpcional.ToString();

            if (opcionalWebUsados.ToString().ToLower() != "null")
            {
                setTemp.opcionalWebUsados = Convert.ToInt32(opcionalWebUsados);
            }

            if (torre.ToString().ToLower() != "null")
            {
                setTemp.torre = Convert.ToChar(torre);
            }
            if (idICarros.ToString().ToLower() != "null")
            {
                setTemp.idICarros = Convert.ToInt32(idICarros);
            }
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "VEI_OPCIONAL", $"{opcional}", opcionalCadastrado, setTemp);
        }

        /// <summary>
        /// The row is read before deletion because it no longer exists afterwards; it fills both
        /// log images.
        /// </summary>
        public void Delete(object opcional)
        {
            var sql = $"{GetSelectString()} WHERE OPCIONAL = {opcional}";
            var opcionalCadastrado = Conexao.GetInstance().Obter<VeiOpcionaisVeiculoModels>(sql);
            string Sql = "delete from VEI_OPCIONAL where OPCIONAL =" + opcional.ToString();
            Conexao.GetInstance().ManipulasiData(Sql);
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "VEI_OPCIONAL", $"{opcional}", opcionalCadastrado, opcionalCadastrado);
        }
        private static string GetSelectString()
        {
            return @"select OPCIONAL Opcional, 
                            DES_OPCIONAL DesOpcional, 
                            OPCIONAL_WEB_USADOS OpcionalWebUsados, 
                            TORRE Torre, 
                            ID_ICARROS IdICarros 
                     from VEI_OPCIONAL";
        }
    }
}
