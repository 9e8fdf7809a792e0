/*
 * Places fog on a square grid. PerlinNoise samples one noise value per cell, FogNum splits a fog
 * total into per-type counts, and GetFogPositions turns those counts into cell coordinates.
 * GetFogPositions ranks the cells by noise and keeps as many as the total count. It then hands
 * them out type by type in dictionary order, growing each type's cells into 8-connected clusters
 * from a shared backlog. The selector grid marks which ranked cells are still free, so no cell
 * goes to two types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FogUtility
{

    /// <summary>
    /// 位置計算ルール
    /// 
    /// * グリッドmap.Length分割した空間に散布する
    /// * 再下層から順に、フォグの生成密度を考慮しながら生成する
    /// </summary>
    public static Dictionary<FogType, Point<int>[]> GetFogPositions(
        Dictionary<FogType, int> fogNums,///<レベル1-3 Absorbed1-3のように分類された数
        int gridSize,
        float laderRadiusGrid = 1.0f, 
        int oneClusterNum = 100)///<どれくらいまで1つのクラスターを生成するか
    {
        // Grids smaller than 10 cells per side are raised to 10, e.g. gridSize 4 becomes 10,
        // giving 100 cells.
        const int minGridLen = 10;
        if (gridSize < minGridLen)
        {
            gridSize = minGridLen;
        }

        // PerlinNoise lists cells x-major, so index i is cell (i / gridSize, i % gridSize), and z
        // holds that cell's noise value.
        var noise = PerlinNoise(gridSize);

        //Sortして番号が大きい(ノイズが高い場所)ほどフォグを追加配置していく
        //一番下の層から順番に並べて、Queueの先頭から使っていく
        var selector = new bool[gridSize, gridSize];
        var backlogs = new Queue<Point<int>>();
        int spawnMax = fogNums.Values.Sum();

        // A zero or negative cluster limit lets one cluster take the whole total.
        if (oneClusterNum <= 0)
        {
            oneClusterNum = spawnMax;
        }

        //最大値が選ばれないように最大値を細工
        float MaxNoiseTarget = 1000000.0f;
        // Cells within laderRadiusGrid of the grid centre get a z far above any Perlin value, so
        // the ascending sort puts them last. They are picked only when the total exceeds the
        // number of cells outside the radius.
        foreach (var n in noise.Select((v, i) => new { v, i }).ToList())
        {
            var ladaPoint = Vector2.one * gridSize * 0.5f;
            //Radarの範囲外のやつを外してしまう
            if (Vector2.Distance(n.v, ladaPoint) > laderRadiusGrid)
            {
                continue;
            }

            noise[n.i] = new Vector3(n.v.x, n.v.y, MaxNoiseTarget);
        }

        // Takes the spawnMax lowest-z cells and enqueues them highest-z first, marking each as
        // free in selector.
        foreach (var e in noise.OrderBy(v => v.z).Take(spawnMax).Reverse())
        {
            var p = new Point<int>((int)e.x, (int)e.y);

            selector[p.x_, p.y_] = true;
            backlogs.Enqueue(p);
        }

        //グリッドをなぞっていき、候補になってたら追加する
        var result = new Dictionary<FogType, Point<int>[]>();
        foreach (var keyPair in fogNums)
        {
            var type = keyPair.Key;
            var list = new List<Point<int>>();

            int spawnNum = keyPair.Value;
            while (spawnNum > 0)
            {
                //範囲が広くて候補足りない
                if (backlogs.Count == 0)
                {
                    // Once the backlog is empty, this type and every type after it get fewer
                    // points than asked for.
                    break;
                }

                var clusterQueue = new Queue<Point<int>>();
                clusterQueue.Enqueue(backlogs.Dequeue());

                var clusterBeginSpawnNum = spawnNum;
                // A cluster stops when its queue runs dry, when the type's count is met, or when
                // it has taken oneClusterNum points; e.g. with oneClusterNum 100 and 250 to place,
                // at least three clusters are seeded.
                while (clusterQueue.Count > 0 && spawnNum > 0 && clusterBeginSpawnNum - spawnNum < oneClusterNum)
                {
                    var p = clusterQueue.Dequeue();

                    //候補にない
                    if (selector[p.x_, p.y_] == false)
                    {
                        // Cells already given out are skipped here, including cells reached twice
                        // through both the backlog and a cluster.
                        continue;
                    }

                    //点を使った
                    selector[p.x_, p.y_] = false;
                    spawnNum--;
                    list.Add(p);

                    //クラスターを作ろう
                    foreach (var n in p.Neighbor8(PointEx.intZero_, new Point<int>(gridSize, gridSize)))
                    {
                        // Only still-free ranked cells join the cluster, so clusters never leave
                        // the selected set.
                        if (selector[n.x_, n.y_] == false)
                        {
                            continue;
                        }

                        //すでに使う予定が入ってる
                        if (clusterQueue.Any(x => x == n))
                        {
                            continue;
                        }

                        clusterQueue.Enqueue(n);
                    }
                }

                // Unvisited cluster cells go back to the backlog so the next cluster or type can
                // start from them.
                foreach (var rest in clusterQueue)
                {
                    backlogs.Enqueue(rest);
                }
            }

            result.Add(type, list.ToArray());
        }

        return result;
    }

    /// <summary>
    /// 密度計算
    /// </summary>
    public static Dictionary<FogType, int> FogNum(int spawnFogNum, int[] fogDensities, int eventFogDensity)
    {
        // ThreadSafeDiceToss gives one count per density entry, indexed like fogDensities.
        var fogNums = RandomUtility.ThreadSafeDiceToss(spawnFogNum, fogDensities);
        var result = new Dictionary<FogType, int>();
        foreach (int i in Enumerable.Range(0, fogDensities.Length))
        {
            //イベントにかかる分
            int eventNum = (int)((fogNums[i] * eventFogDensity) / 100.0f);
            // The event share is truncated: a count of 7 at eventFogDensity 30 gives 2.1, so 2
            // event fogs and 5 plain ones.
            result.Add((FogType)i, fogNums[i] - eventNum);
            // Event types come after all plain types: with 3 levels, index 0 maps to type 0 and
            // its event variant to type 3.
            result.Add((FogType)(i + fogDensities.Length), eventNum);
        }

        return result;
    }

    /// <summary>
    /// Perlinノイズを作成する
    /// </summary>
    public static List<Vector3> PerlinNoise(int gridSize)
    {
        // A random offset makes each call sample a different patch of the noise field.
        var o = RandomUtility.ThreadSafeRangeVector(0.0f, 1000000);

        //グリッド間隔
        float gridLen = 10.0f;
        // The grid always spans 10 noise units, so a larger gridSize samples the same extent more
        // finely: 20 cells give a spacing of 0.5.
        var gridInterval = Vector2.one * gridLen / gridSize;

        var result = new List<Vector3>();
        foreach (int x in Enumerable.Range(0, gridSize))
        {
            var pos = o + Vector2.right * gridInterval.x * x;
            foreach (int y in Enumerable.Range(0, gridSize))
            {
                // y advances before sampling, so each column's samples start one step past the
                // offset, and pos is reset for every x.
                pos.y += gridInterval.y;
                result.Add(new Vector3(x, y, Mathf.PerlinNoise(pos.x, pos.y)));
            }
        }

        return result;
    }
}
