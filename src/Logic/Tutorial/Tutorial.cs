/*
 * Runs a list of TutorialTask objects in order on a Layer created under a given parent control.
 * Initialize stores the puzzle, pointer, camera and renderer, sets the index to -1, rebuilds the
 * layer and detaches any leftover task. GotoNextTask then starts the first task. Each task's
 * Completed event advances to the next one, so a run proceeds by itself once started. While a task
 * is active, IsControlAllowed and Update defer to that task; with no task active, control is
 * allowed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TitanUI;
using Cubism.Cameras;
using Cubism.Rendering;

namespace Cubism.Logic.Tutorial
{
    class Tutorial
    {
        Puzzle puzzle;
        Control pointer;
        FreeLookCamera camera;
        PuzzleRenderer puzzleRenderer;

        List<TutorialTask> tasks;
        int currentTaskIndex;
        TutorialTask currentTask;

        Layer layer;
        Control parent;

        bool running;

        public Tutorial()
        {
            tasks = new List<TutorialTask>();
        }

        public Puzzle Puzzle
        {
            get { return puzzle; }
            set { puzzle = value; }
        }

        public Control Pointer
        {
            get { return pointer; }
            set { pointer = value; }
        }

        public FreeLookCamera Camera
        {
            get { return camera; }
            set { camera = value; }
        }

        public PuzzleRenderer PuzzleRenderer
        {
            get { return puzzleRenderer; }
            set { puzzleRenderer = value; }
        }

        public List<TutorialTask> Tasks
        {
            get { return tasks; }
            set { tasks = value; }
        }

        public void AddTask(TutorialTask task)
        {
            tasks.Add(task);
        }

        public void Initialize(Puzzle puzzle, Control pointer, FreeLookCamera camera, Control parent, PuzzleRenderer puzzleRenderer)
        {
            this.puzzle = puzzle;
            this.pointer = pointer;
            this.camera = camera;
            this.puzzleRenderer = puzzleRenderer;
            // Starting at -1 makes the first GotoNextTask move to index 0.
            currentTaskIndex = -1;
            this.parent = parent;

            // Removes any previous layer before creating a new one, so calling Initialize again
            // does not stack layers under the parent.
            CreateLayer();

            // Unsubscribes a task left from an earlier run so its Completed can no longer advance
            // this tutorial.
            if (currentTask != null)
            {
                if (currentTask != null)
                    currentTask.Completed -= currentTask_Completed;

                currentTask = null;
            }
        }

        void ClearLayer()
        {
            foreach (Control c in layer)
            {
                c.Remove();
            }
        }

        void CreateLayer()
        {
            if (layer != null)
                layer.Remove();

            layer = new Layer(parent);
        }

        public bool GotoNextTask()
        {
            // Clears the layer only when the finishing task asks for it, so its controls can
            // otherwise stay visible into the next task.
            if (currentTask != null && currentTask.ShouldClearLayer)
                ClearLayer();

            // Unsubscribes before moving on so a later Completed from the old task cannot advance
            // the tutorial again.
            if (currentTask != null)
                currentTask.Completed -= currentTask_Completed;

            currentTaskIndex++;

            // Returns true once the index passes the last task. For example, with three tasks the
            // fourth call reaches index 3, sets currentTask to null and ends the run. An empty
            // list ends on the first call.
            if (currentTaskIndex > tasks.Count - 1)
            {
                currentTask = null;
                return true;
            }
            else
            {
                currentTask = tasks[currentTaskIndex];
                // The task is started on the shared layer first and only then subscribed, after
                // which the layer is made visible.
                currentTask.Started(layer);
                currentTask.Completed += new TutorialTask.CompleteEvent(currentTask_Completed);

                layer.Visible = true;
                
                return false;
            }
        }

        void currentTask_Completed(TutorialTask task)
        {
            // Hides the layer, then advances. If another task begins, GotoNextTask shows the layer
            // again, so it stays hidden only after the last task.
            layer.Visible = false;
            GotoNextTask();
        }

        public void Update(GameTime gameTime)
        {
            if (currentTask != null)
                currentTask.Update(gameTime);
        }

        public bool IsControlAllowed
        {
            get
            {
                if (currentTask == null)
                    return true;
                else
                    return currentTask.IsControlAllowed;
            }
        }
    }
}
