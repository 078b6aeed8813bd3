using ModConflictDetector.ModAnalyzer.Enums;
using ModConflictDetector.ModAnalyzer.Handlers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

namespace ModConflictDetector.ModAnalyzer
{
    public class LoadFile : IDisposable
    {
        public FilesList FilesList { get; set; }
        private BackgroundWorker worker;

        public event LockingUnlockingControlDelegate UnlockingControl;        
        public event SelectedModeDirectoryHandler SelectedModeDirectory;        
        public event BeforeStartingRunWorkerAsyncHandler BeforeStartingRunWorkerAsync;
        public event ProgressChangedEventHandler ProgressChanged;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;
        // Событие оповещает что фоновый поток выкинул исключения.
        public event ExceptionHandler ExceptionEvent;
        public event SelectedModeFilesHandler SelectedModeFiles;
        public event SelectedModeFileHandler SelectedModeFile;
        public event GetModInfoExceptionEventHandler GetModInfoExceptionEvent;
        public LoadFile()
        {
            worker  =  new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            FilesList = new FilesList();
            FilesList.GetModInfoExceptionEvent += FilesList_GetModInfoExceptionEvent;
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.DoWork += worker_DoWork;
        }
        private void FilesList_GetModInfoExceptionEvent(object sender, GetModInfoExceptionEventArgs e)
        {
            GetModInfoExceptionEvent?.Invoke(sender, e);
        }
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.isLoad = false;
            RunWorkerCompleted(this, e);
        }
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressChanged?.Invoke(this, e);
        }
        /// <summary>
        /// истина = фоновый поток запущен, ложь, работа фонового потка завершина
        /// </summary>
        public bool isLoad { get; set; }
        /// <summary>
        /// Метод запроса на запуск фонового посока, но при условии isLoad = false 
        /// </summary>
        /// <param name="result"></param>
        public void Load(Result result)
        {
            
            
                if (!isLoad)
                {
                   
                    isLoad = true;
                    // определяем какой обработчик события необходимо вызвать то есть выбраная папка
                    // или выбраный список файлов или выбраный отдельный файл
                    if (result.Type == TypesEnum.Dir)
                    {
                        var s = (ResultType_Dir)result.Reply;
                        // вызов обработчика события к примеру какой то счетчик в выбраной папке файлов
                        SelectedModeDirectory?.Invoke(this, new SelectedModeDirectoryEventArgs(s.Dir));
                    }
                    else if (result.Type == TypesEnum.Files)
                    {
                        // вызов обработчика события к примеру какой то счетчик в выбраном списке файлов
                        SelectedModeFiles?.Invoke(this, new EventArgs());
                    }
                    else if (result.Type == TypesEnum.File)
                    {
                        // вызов обработчика события к примеру какой то счетчик в выбраном одном файле
                        SelectedModeFile?.Invoke(this, new EventArgs());
                    }
                    // общее событие в котором мы можем заблакировать какой то элемент управления
                    this.BeforeStartingRunWorkerAsync(this, new EventArgs());
                    worker.RunWorkerAsync(result);
                }
            
        }
        //выполняется в фоновом потоке
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {               
            
                BackgroundWorker worker = (BackgroundWorker)sender;
                Result result = e.Argument as Result;
                
                string[] files = new String[0];
                // определяем дополнительные опции обработки в выбраной папке файлов
                OptionsEnum op = OptionsEnum.Null;
                // определяем что сделать тип сканирование папки
                if (result.Type == TypesEnum.Dir)
                {
                    var s = result.Reply as ResultType_Dir;
                    op = s.Options;
                    files = Directory.GetFiles(s.Dir, s.SearchMask, op.HasFlag(OptionsEnum.RecursiveSearch) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                }// или тип список файлов
                else if (result.Type == TypesEnum.Files)
                {
                    ResultType_Files s = result.Reply as ResultType_Files;
                    op = s.Options;
                    files = s.Files;
                } // или тип отдельного файла
                else if (result.Type == TypesEnum.File)
                {
                    var s = result.Reply as ResultType_File;                    
                    op = s.Options;                    
                    // это для контроля возможности удаления файла в папкек моей программы и файлов что нахожуться в Sims 4
                    // то есть если программу запустили от папке отличной то папки Sim 4
                    // в папке программы будет только тот файл что пользователь открыл в программе
                    // остальные файлы это те файлы что открыты в папке Sims 4 - их удалять не дозволено
                    if (!op.HasFlag(OptionsEnum.NoDir)) files = Array.FindAll(Directory.GetFiles(s.Dir,"*", SearchOption.AllDirectories), f => !string.Equals(Path.GetFullPath(f), Path.GetFullPath(s.File), StringComparison.OrdinalIgnoreCase));
                    FilesList.AddFile(s.File,false, op.HasFlag(OptionsEnum.FullMode));
                }
            // далее могут быть типы отличаные елси папка и файлы список
                if (result.Type == TypesEnum.Dir || result.Type == TypesEnum.Files)
                {
                    
                    worker.ReportProgress(0, files.Length);// событие сообщает прогрузочному баре сколько всего загрузить(тольо для проши загрузок и списка файлов)
                    ParallelOptions op2 = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount + 1 };
                    Parallel.For(0, files.Length, op2, i =>
                    {
                        worker.ReportProgress(1, 0); // прибавляет +1 к общему числу загрученого
                        /// для папки и списка файлов тоже самое - грузить и в потоко выполнять!
                        FilesList.AddFile(files[i], false, op.HasFlag(OptionsEnum.FullMode));
                        
                    });
                } // если на загрузку отдельного файла выбрана опция и обработать папку можно или только файл анализировать
                else if (result.Type == TypesEnum.File && !op.HasFlag(OptionsEnum.NoDir))
                {
                    worker.ReportProgress(0, files.Length);// событие сообщает прогрузочному баре сколько всего загрузить(тольо для проши загрузок и списка файлов)
                    ParallelOptions op2 = new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount + 1 };
                    Parallel.For(0, files.Length, op2, i =>
                    {
                        // загружаем файл но с опцией невидимости по сути это копия обработка одного файла без дубликатов и поиска конфликтов
                        // по ней мы определим что есть ли уже где то в какой то папке файлы с таким же названием
                        var mod = FilesList.AddFile(files[i], false, op.HasFlag(OptionsEnum.FullMode));
                        if (mod != null) { mod.isVisible = false;
                            mod.isReadOnly = true;
                        } 

                        worker.ReportProgress(1, 0); // прибавляет +1 к общему числу загрученого
                        

                    });
                }
                worker.ReportProgress(2, 0);  // общий счетчик показывает +1 к загрузке всего когда все файлы обработаны
                               
                if (op.HasFlag(OptionsEnum.IsScanGame)) FilesList.AddRange(GameAnalyzer.Game.GameData);                
              
                FilesList.AnalysisFiles(op.HasFlag(OptionsEnum.FindDuplicates), op.HasFlag(OptionsEnum.SearchСonflict ));
               
            }
            catch (Exception ex)
            {
                ExceptionEvent(this, new ExceptionEventArgs() { Exception = ex });
            }
        }
       
        public delegate void LockingUnlockingControlDelegate(LoadFile sender);
        private bool disposed = false;

       
        public void Dispose()
        {
            if (disposed) return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }
       
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (worker != null) worker.Dispose();
                if (FilesList != null) FilesList.Dispose();
            }
            disposed = true;
        }
    }
}
