/*
 * Runs a chain of export steps held in a linked list. The caller's input elements go into the
 * first step's queue, then steps run one at a time, and each step's output is pushed into the next
 * step's queue until the last step reports completion. Output from the last step is collected into
 * one result. A reentrant step may hand over partial output and be run again, and a step that
 * lacks input sends control back to the step before it. On cancellation or error, queued
 * intermediate files and collected result files are deleted, and each step's Progress event is
 * forwarded through StepProgress for the length of a run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export
{
    class ExportPipeline : IPipeline
    {
        /// <summary>
        /// Steps in run order. The linked list lets PrepareNextStep move both forward and backward
        /// through the nodes.
        /// </summary>
        readonly LinkedList<IExportStep> _pipelineSteps;
        /// <summary>
        /// Set by Run and cleared in its finally block. AddStep checks it so the step list cannot
        /// change mid-run.
        /// </summary>
        bool _isRunning;
        /// <summary>
        /// The earliest step that can still be asked for more input. It moves forward when a step
        /// reports IsCompleted. If this step reports insufficient input, there is nothing earlier
        /// to fall back to and the run fails.
        /// </summary>
        LinkedListNode<IExportStep> _currentStart;

        public ExportPipeline()
        {
            _pipelineSteps = new LinkedList<IExportStep>();
        }

        public void AddStep(IExportStep step)
        {
            if (_isRunning)
                throw new InvalidOperationException(Resource.ExportPipeline_CanNotChangePipelineDuringOperation);
            _pipelineSteps.AddLast(step);
        }

        public IExportStepOutput Run(IExportStepInput input, CancellationToken cancellationToken)
        {
            _isRunning = true;

            AttachToStepEvents();

            // Starts as an empty success. Output from the last step is appended here, and this
            // object is returned.
            IExportStepOutput finalResult = new ExportStepOutput(true);
            try
            {
                var currentStep = _pipelineSteps.First;

                if (currentStep == null)
                    throw new InvalidOperationException(Resource.ExportPipeline_ConveyorMustNotEmpty);

                // Empties every step's queue so nothing left over from an earlier run is processed
                // again.
                foreach (IExportStep pipelineStep in _pipelineSteps)
                {
                    pipelineStep.InputData.Clear();
                }

                IExportElement element;
                // Take returns null once the input is drained, so all caller elements end up
                // queued on the first step in their original order.
                while ((element = input.Take()) != null)
                {
                    currentStep.Value.InputData.Push(element);
                }

                ExportLogger.Debug(Resource.ExportPipeline_BeginningOfConveyor);
                
                _currentStart = currentStep;

                // The loop ends when PrepareNextStep returns null, which happens once the last
                // step reports completion. Otherwise it exits through an exception.
                while (currentStep != null)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    IExportStepOutput stepResult = currentStep.Value.Process(cancellationToken);
                    currentStep = PrepareNextStep(currentStep, stepResult, finalResult);
                }

                ExportLogger.Debug(Resource.ExportPipeline_PipelineComplete);
                return finalResult;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is not rethrown. Files still queued and result files gathered so
                // far are deleted, and a fresh failed output is returned instead.
                Cleanup(finalResult); 
                return new ExportStepOutput(false);
            }
            catch (Exception ex)
            {
                ExportLogger.Error(Resource.ErrorOccurredWhileRunningPipeline, ex.Message);
                // Intermediate and partial result files are removed before the exception is passed
                // on to the caller.
                Cleanup(finalResult); 
                throw;
            }
            finally
            {
                DetachFromStepEvents();
                _isRunning = false;
            }
        }

        public event EventHandler<ExportStepProgressEventArgs> StepProgress;

        void AttachToStepEvents()
        {
            foreach (IExportStep step in _pipelineSteps)
            {
                step.Progress += step_Progress;
            }
        }

        void DetachFromStepEvents()
        {
            foreach (IExportStep step in _pipelineSteps)
            {
                step.Progress -= step_Progress;
            }
        }

        void step_Progress(object sender, ExportStepProgressEventArgs e)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handler = StepProgress;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Drains every step's queue and deletes the file behind each element, then deletes the
        /// files already collected into the result. Steps flagged HasReadOnlyInput are skipped, so
        /// the files queued for them stay on disk.
        /// </summary>
        void Cleanup(IExportStepOutput finalResult)
        {
            // intermediate files
            foreach (IExportStep step in _pipelineSteps)
            {
                if (step.HasReadOnlyInput)
                    continue;

                var input = step.InputData.Take();
                while(input != null)
                {
                    DeleteFile(input);
                    input = step.InputData.Take(); 
                }
            }

            if (finalResult == null)
                return;
            // final result
            foreach (IExportElement element in finalResult.OutputData)
            {
                DeleteFile(element);
            }
        }

        static void DeleteFile(IExportElement input)
        {
            // Only ExportFile elements, including subclasses, refer to a path. Command elements
            // and other element types are passed over.
            var file = input as ExportFile;
            if (file == null)
                return;

            ExportFileHelper.DeleteFileOrDirectory(file.FileName);
        }

        /// <summary>
        /// Decides which node runs next. On success, output goes to the next step's queue, or into
        /// finalResult after the last step. A completed step, or a non-reentrant one, moves control
        /// forward. A reentrant step that is not finished is returned so it runs again. For
        /// example, with steps A, B and C, an unfinished reentrant B pushes two files to C and runs
        /// again, and control reaches C only once B completes. Insufficient input returns the
        /// previous node, and any other failure throws.
        /// </summary>
        LinkedListNode<IExportStep> PrepareNextStep(LinkedListNode<IExportStep> step, IExportStepOutput stepResult, IExportStepOutput finalResult)
        {
            if (stepResult.IsSuccess)
            {
                if (!step.Value.IsReentrant || (step.Value.IsReentrant && stepResult.IsCompleted))
                {
                    var nextStep = step.Next;

                    if (nextStep == null)
                    {
                        foreach (IExportElement element in stepResult.OutputData)
                        {
                            IExportElement tempElement = element;
                            finalResult.OutputData.Add(tempElement);
                        }

                        // Null ends the loop in Run. An incomplete last step is returned so it
                        // runs again, and later output is appended to the same result.
                        if (stepResult.IsCompleted)
                            return null;
                        
                        return step;
                    }

                    // Once a step completes, the steps before it are never asked again. A later
                    // insufficient-input report can therefore fall back at most to this node.
                    if (stepResult.IsCompleted)
                        _currentStart = nextStep;

                    foreach (IExportElement element in stepResult.OutputData)
                    {
                        IExportElement tempElement = element;
                        nextStep.Value.InputData.Push(tempElement); 
                    }

                    return nextStep;
                }
                if (step.Value.IsReentrant && !stepResult.IsCompleted)
                {
                    var nextStep = step.Next;

                    if (nextStep != null)
                    {
                        foreach (IExportElement element in stepResult.OutputData)
                        {
                            IExportElement tempElement = element;
                            nextStep.Value.InputData.Push(tempElement);
                        }
                    }
                    else
                    {
                        foreach (IExportElement element in stepResult.OutputData)
                        {
                            finalResult.OutputData.Add(element);
                        }
                    }

                    return step;
                }
            }
            else if (stepResult.InsufficientInput)
            {
                // Node identity is compared, so falling back from the current start would leave
                // the pipeline with no earlier step to supply data.
                if (ReferenceEquals(step, _currentStart))
                {
                    ExportLogger.Error(Resource.ExportPipeline_AtInputPipelineThereNotEnoughData);
                    throw new InvalidOperationException(Resource.ExportPipeline_AtInputPipelineThereNotEnoughData);
                }

                return step.Previous;
            }
            // Reached when a step fails without flagging insufficient input. On success, one of
            // the two branches above always returns first.
            ExportLogger.Error(Resource.ExportPipeline_ExportStepEndedFatalError);
            throw new GARVOLIX.Exceptions.BusinessLogicException(Resource.ExportPipeline_ExportStepEndedFatalError);
        }
    }
}
