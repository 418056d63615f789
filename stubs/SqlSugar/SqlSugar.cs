// Stand-in for the SqlSugar ORM (not served by the package registry): only the members this suite calls.
// There is no database behind it: queries give an empty table, commands change no row and return 0.
using System;
using System.Data;

namespace SqlSugar
{
    public enum DbType
    {
        OceanBase
    }

    public class ConnMoreSettings
    {
        public bool IsAutoToUpper { get; set; }
        public DbType DatabaseModel { get; set; }
    }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
        public DbType DbType { get; set; }
        public bool IsAutoCloseConnection { get; set; }
        public ConnMoreSettings MoreSettings { get; set; }
    }

    public class SugarParameter
    {
        public SugarParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class SqlSugarException : Exception
    {
        public SqlSugarException(string message) : base(message) { }
    }

    /// <summary>
    /// These callbacks are never invoked here; SqlSugar calls OnLogExecuting and OnLogExecuted
    /// around each command and OnError when one fails.
    /// </summary>
    public class AopProvider
    {
        public Action<string, SugarParameter[]> OnLogExecuting { get; set; }
        public Action<string, SugarParameter[]> OnLogExecuted { get; set; }
        public Action<SqlSugarException> OnError { get; set; }
    }

    public class AdoProvider
    {
        public TimeSpan SqlExecutionTime { get; set; }
        public int CommandTimeOut { get; set; }

        public int ExecuteCommand(string sql, params SugarParameter[] parameters)
        {
            return 0;
        }

        public DataTable GetDataTable(string sql, params SugarParameter[] parameters)
        {
            return new DataTable();
        }
    }

    public interface IInsertable<T>
    {
        int ExecuteCommand();
    }

    internal class Insertable<T> : IInsertable<T>
    {
        public int ExecuteCommand()
        {
            return 0;
        }
    }

    public class SqlSugarClient : IDisposable
    {
        /// <summary>
        /// The config is ignored; no setting in it changes any behaviour here.
        /// </summary>
        public SqlSugarClient(ConnectionConfig config)
        {
        }

        public SqlSugarClient(ConnectionConfig config, Action<SqlSugarClient> configAction) : this(config)
        {
            configAction?.Invoke(this);
        }

        public AopProvider Aop { get; } = new AopProvider();
        public AdoProvider Ado { get; } = new AdoProvider();

        public IInsertable<T> Insertable<T>(T insertObj) where T : class, new()
        {
            return new Insertable<T>();
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
